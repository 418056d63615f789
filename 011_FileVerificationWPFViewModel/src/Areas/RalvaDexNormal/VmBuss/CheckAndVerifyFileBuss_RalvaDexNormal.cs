/*
 * Runs the self-check for a bid project in this area and builds the bid package.
 * GetCheckAndVerifyFileInfoInfoList copies the template's 标书.xml into Files\<ProjectID> and has
 * CheckAndVerifyFileManager regenerate and check it. It then adds its own checks on the purchase
 * number, the deadlines, the check table and the attachments. When no item has failed and
 * isCheckBuildFile is set, it calls GenerateFileBegin to build a temporary zip, verifies that zip
 * with CheckEbidFile and deletes it. GenerateFileBegin lays out numbered folders, copies the xml
 * and attachments into them, zips them to GenerateViewModel.SavePath and fills genInfo with hashes
 * and hardware details. Both methods share the GenerateViewModel from ViewModelExtensions.GetVM,
 * so its SavePath is swapped and restored around the check build.
 */
using Caliburn.Micro;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.RalvaDexNormal;
using FileVerification.WPF.ViewModelBase.Buss;
using System.Windows;
using Ciac.EbidFile;

namespace FileVerification.WPF.ViewModel.Areas.RalvaDexNormal.VmBuss
{
    /// <summary>
    /// Self-check and package generation for this area, built on CheckVmBussBase, which receives
    /// the window manager and message box service.
    /// </summary>
    public class CheckAndVerifyFileBuss_RalvaDexNormal : CheckVmBussBase
    {
        /// <summary>
        /// Maps a file name inside the project folder to the name suffix for its copy in the
        /// package; GenerateFileBegin writes each copy as ProjectCode + value, and the constructor
        /// seeds only the 标书.xml entry.
        /// </summary>
        public Dictionary<string, string> ZipTenderFileListHast = null;

        public CheckAndVerifyFileBuss_RalvaDexNormal(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            ZipTenderFileListHast = new Dictionary<string, string>();
            ZipTenderFileListHast.Add("标书.xml", "标书.xml");
        }
        /// <summary>
        /// 参数检验
        /// </summary>
        /// <param name="CurrentProjectInfo">当前投标工程项目</param>
        public override ThreadSafeObservableCollection<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoInfoList(BidderFileInfo CurrentProjectInfo, out bool isPass, bool isCheckBuildFile = true)
        {
            //自检结果
            var CheckAndVerifyFileInfoList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
            // Any exception up to the return, including a non-empty deadline value that
            // DateTime.Parse rejects, lands in the catch below and becomes a single failed item.
            try
            {
                // The template number from the project config is appended to the template file
                // name to pick the folder, e.g. TemplateFileName "X" with TemplateNum "2" gives
                // WordModel\X2\; the trailing backslash matters because file names are
                // concatenated directly.
                string type = XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "TemplateNum");
                string WordModelFilePath = AppDomain.CurrentDomain.BaseDirectory + "WordModel\\" + CurrentProjectInfo.TemplateFileName + type + "\\";
                if (!Directory.Exists(WordModelFilePath))
                {
                    // If that folder is missing, the template is unzipped and the folder it is unzipped
                    // to is used.
                    WordModelFilePath = ProjectFileManager.Instance.UnZipZbTemplateFile(CurrentProjectInfo, type) + "\\";
                }
                // CreateDirectory does nothing if the folder already exists, so the copy below
                // always has a target, and it overwrites any earlier 标书.xml; GenerateFileBegin
                // later refuses to run without this file.
                string TargetPath = AppDomain.CurrentDomain.BaseDirectory + "Files\\" + CurrentProjectInfo.ProjectID;
                Directory.CreateDirectory(TargetPath);

                //复制文件到当前文件
                File.Copy(WordModelFilePath + "标书.xml", TargetPath + "\\标书.xml", true);
                // GetGenerateFile works on the same project object, so the IsNeedUpdateWord value
                // is saved here and written back once all checks have run.
                var isNeedUpdateWordBak = CurrentProjectInfo.IsNeedUpdateWord;
                string genResultInfo = string.Empty;
                // genResultInfo is passed by ref so the manager's reason can be shown in the
                // warning when generation fails.
                if (!CheckAndVerifyFileManager.GetGenerateFile(ref genResultInfo, CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, TargetPath + "\\标书.xml", CurrentProjectInfo.XElementConfig, CurrentProjectInfo.ValidateList, CurrentProjectInfo.TableValidateList, null, null, WordModelFilePath))
                {
                    MessageBoxService.Warning("生成自检结果失败:" + genResultInfo);
                    isPass = false;
                    // On this path the result is null rather than an empty list, with isPass
                    // false.
                    return null;
                }

                isPass = true;
                CurrentProjectInfo.GetHideOrDiabledTableIds();
                var list = CheckAndVerifyFileManager.GetCheckAndVerifyFileInfo(CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, CurrentProjectInfo.ValidateList);

                //data vaildate
                isPass = isPass && list.All(x => x.CheckResult != Const.CheckResult_No);
                CheckAndVerifyFileInfoList.AddRange(list);

                #region 购入标书号有效性验证
                // The package-size rule applies only when the purchase number equals the example
                // constant and the check-number field equals the right-purchase constant.
                var purchaseNumber = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == Constant.PurchaseNumber).Select(x => x.Value).FirstOrDefault();
                var isRightPurchase = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == Constant.PurchaseCheckNumber).Select(x => x.Value).FirstOrDefault() == Constant.RightPurchaseNumber;
                if (purchaseNumber == Constant.ExamplePurchaseNumber && isRightPurchase)
                {
                    // The package field value is turned into an int with ToInt, and anything under
                    // 20 adds a failed item.
                    if (CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == Constant.PackageName).Select(x => x.Value).FirstOrDefault().ToInt() < 20)
                    {
                        // Idx is taken from the count before adding, which makes it 1-based: with
                        // 5 items already listed, the new one gets "6".
                        CheckAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo()
                        {
                            CheckContent = "项目含有单个标段0-20万单元格式标段，请选择相应模板生成",
                            CheckResult = Const.CheckResult_No,
                            ErrorInfo = "项目含有单个标段0-20万单元格式标段，请选择相应模板生成",
                            Idx = (CheckAndVerifyFileInfoList.Count + 1).ToString(),
                            IsVisibilityLocation = Visibility.Visible,
                            WordFieldName = Constant.PackageName
                        });
                    }
                }
                #endregion

                #region 购标截止时间验证
                // Empty or missing values become null so the comparison that needs them is
                // skipped.
                var PurchaseEndTime = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == Constant.PurchaseEndTime).Select(x => !String.IsNullOrEmpty(x.Value) ? DateTime.Parse(x.Value) : (DateTime?)null).FirstOrDefault();
                var TenderFileReceivingEnd_DateTime = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == Constant.TenderFileReceivingEnd).Select(x => !String.IsNullOrEmpty(x.Value) ? DateTime.Parse(x.Value) : (DateTime?)null).FirstOrDefault();

                string BidResponseEndTimeVal = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == Constant.BidResponseEndTime).Select(x => x.Value != null ? x.Value : null).FirstOrDefault();// BidResponseEndTime
                DateTime? BidResponseEndTime = null;
                if (!String.IsNullOrEmpty(BidResponseEndTimeVal))
                    BidResponseEndTime = DateTime.Parse(BidResponseEndTimeVal);

                string OpeningTenderEndTimeVal = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == Constant.OpeningTenderEndTime).Select(x => x.Value != null ? x.Value : null).FirstOrDefault();
                DateTime? OpeningTenderEndTime = null;
                if (!String.IsNullOrEmpty(OpeningTenderEndTimeVal))
                    OpeningTenderEndTime = DateTime.Parse(OpeningTenderEndTimeVal);

                string ExpertEndTimeVal = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == Constant.ExpertEndTime).Select(x => x.Value != null ? x.Value : null).FirstOrDefault();
                DateTime? ExpertEndTime = null;
                if (!String.IsNullOrEmpty(ExpertEndTimeVal))
                    ExpertEndTime = DateTime.Parse(ExpertEndTimeVal);

                // The check table is found by its code, and each of its rows holds inner cells
                // that are scanned one row at a time.
                var CheckTable = CurrentProjectInfo.ProjectTableList.FirstOrDefault(x => x.Code == Constant.CheckTableId);
                if (CheckTable != null && CheckTable.TabRows != null)
                {
                    foreach (var item in CheckTable.TabRows)
                    {
                        // A row fails when any non-empty cell value contains Constant.IsNo; null
                        // or empty cells are ignored.
                        if (item.TabRows.Any(x => !String.IsNullOrEmpty(x.Value.Value) && x.Value.Value.Contains(Constant.IsNo)))
                        {
                            CheckAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo()
                            {
                                CheckContent = "检查表有与模板预设检查表不一致的检查项，请重新确认",
                                CheckResult = Const.CheckResult_No,
                                ErrorInfo = "检查表有与模板预设检查表不一致的检查项，请重新确认",
                                Idx = (CheckAndVerifyFileInfoList.Count + 1).ToString(),
                                IsVisibilityLocation = Visibility.Visible,
                                WordFieldName = Constant.CheckTableId
                            });
                            // Stops at the first failing row, so at most one check-table item is
                            // added.
                            break;
                        }
                    }
                }

                // These four deadline checks add items with CheckResult_Yes, so they show in the
                // list but do not count as failures for isPass or for the verification step.
                if (PurchaseEndTime.HasValue && TenderFileReceivingEnd_DateTime.HasValue)
                {
                    // Receiving end must be at least four days after purchase end: purchase end on
                    // day 10 at 09:00 allows day 14 at 09:00, while day 13 is flagged.
                    if (TenderFileReceivingEnd_DateTime.Value < PurchaseEndTime.Value.AddDays(4))
                    {
                        CheckAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo()
                        {
                            CheckContent = "提交投标文件截止时间过早",
                            CheckResult = Const.CheckResult_Yes,
                            ErrorInfo = "提交投标文件截止时间过早",
                            Idx = (CheckAndVerifyFileInfoList.Count + 1).ToString(),
                            IsVisibilityLocation = Visibility.Visible,
                            WordFieldName = Constant.TenderFileReceivingEnd
                        });
                    }
                }

                if (OpeningTenderEndTime.HasValue && TenderFileReceivingEnd_DateTime.HasValue)
                {
                    // Opening must be strictly after the receiving end; equal times are flagged.
                    if (OpeningTenderEndTime.Value <= TenderFileReceivingEnd_DateTime.Value)
                    {
                        CheckAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo()
                        {
                            CheckContent = "提交投标文件截止时间过早",
                            CheckResult = Const.CheckResult_Yes,
                            ErrorInfo = "提交投标文件截止时间错误",
                            Idx = (CheckAndVerifyFileInfoList.Count + 1).ToString(),
                            IsVisibilityLocation = Visibility.Visible,
                            WordFieldName = Constant.OpeningTenderEndTime
                        });
                    }
                }


                if (BidResponseEndTime.HasValue && OpeningTenderEndTime.HasValue)
                {
                    // Bid response end must be strictly after the opening time; equal times are
                    // flagged.
                    if (BidResponseEndTime.Value <= OpeningTenderEndTime.Value)
                    {
                        CheckAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo()
                        {
                            CheckContent = "提交投标文件截止时间过早",
                            CheckResult = Const.CheckResult_Yes,
                            ErrorInfo = "投标文件递交截止时间错误",
                            Idx = (CheckAndVerifyFileInfoList.Count + 1).ToString(),
                            IsVisibilityLocation = Visibility.Visible,
                            WordFieldName = Constant.BidResponseEndTime
                        });
                    }
                }
                if (BidResponseEndTime.HasValue && ExpertEndTime.HasValue)
                {
                    // Expert selection end must be at least 14 days after the bid response end:
                    // response end on day 1 means day 14 is flagged and day 15 passes.
                    if (ExpertEndTime.Value < BidResponseEndTime.Value.AddDays(14))
                    {
                        CheckAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo()
                        {
                            CheckContent = "提交投标文件截止时间过早",
                            CheckResult = Const.CheckResult_Yes,
                            ErrorInfo = "评标专家抽取选定截止时间过早",
                            Idx = (CheckAndVerifyFileInfoList.Count + 1).ToString(),
                            IsVisibilityLocation = Visibility.Visible,
                            WordFieldName = Constant.ExpertEndTime
                        });
                    }
                }
                #endregion

                #region 附件信息验证
                // The private CA check runs only when SortIdxCompare returns true for
                // ConfigUpdateVersion against "6.19"; GenerateFileBegin packs such a file only
                // when the same test is false, so a given version takes just one of the two paths.
                if (FormatHelper.SortIdxCompare(CurrentProjectInfo.UpdateVersionInfo.ConfigUpdateVersion, "6.19", true))
                {
                    if (CurrentProjectInfo.AttachmentFileInfoList != null)
                    {
                        var pfx = CurrentProjectInfo.AttachmentFileInfoList.Any(x => x.FileType == AttachmentType.PrivateCA_部分文件加密);
                        if (pfx)
                        {
                            CheckAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo()
                            {
                                CheckContent = "投标文件佐证材料存在CA私钥",
                                CheckResult = Const.CheckResult_No,
                                ErrorInfo = "投标文件佐证材料存在CA私钥，请在附件中移除该文件(建议移动到桌面)",
                                Idx = (CheckAndVerifyFileInfoList.Count + 1).ToString(),
                                IsVisibilityLocation = Visibility.Collapsed
                            });
                            // Unlike the earlier custom items, this failure also sets isPass to
                            // false directly.
                            isPass = false;
                        }
                    }
                }
                #endregion

                #region　文件验签
                if (isCheckBuildFile)
                {
                    // Any No item skips the package build and verification.
                    if (!CheckAndVerifyFileInfoList.Any(x => x.CheckResult == Const.CheckResult_No))
                    {
                        var vm = ViewModelExtensions.GetVM<GenerateViewModel>();
                        var SavePathBk = vm.SavePath;
                        // SavePath is pointed at a unique temp zip so GenerateFileBegin writes
                        // there and not to the user's target; the finally block puts the old path
                        // back even if generation or verification throws.
                        vm.SavePath = Path.GetTempPath() + Guid.NewGuid().ToString() + ".zip";
                        try
                        {
                        var info = "";
                        // isShowMsg is false so no message boxes appear during the check build,
                        // and the info string is not used.
                        GenerateFileBegin(false, ref info);

                        var valid = new CheckEbidFile();
                        // The temp zip is given to CheckEbidFile together with a second fresh temp
                        // path; any text left in ErrMsg after FileVerify counts as failure.
                        valid.Initialize(vm.SavePath, 4, Path.GetTempPath() + Guid.NewGuid().ToString());
                        valid.FileVerify();

                        if (!String.IsNullOrEmpty(valid.ErrMsg))
                        {
                            // The verifier's message is passed with the current list and two
                            // labels to GenEbidFileErrorInfo, and isPass is set false.
                            GenEbidFileErrorInfo(CurrentProjectInfo, CheckAndVerifyFileInfoList, valid.ErrMsg, new string[] { "指标有效性验证", "生成电子标书文件" });
                            isPass = false;
                        }
                        // The temporary package is removed after verification.
                        File.Delete(vm.SavePath);
                        }
                        finally
                        {
                            vm.SavePath = SavePathBk;
                        }
                    }
                }
                #endregion 文件验签
                CurrentProjectInfo.IsNeedUpdateWord = isNeedUpdateWordBak;
                //判断是否有位置表达式文件
                List<string> containwordFieldName = CurrentProjectInfo.WordTemplateConfigList.Where(x => !String.IsNullOrEmpty(x.ContainwordFieldName)).SelectMany(x => x.ContainwordFieldName.Split(',')).Distinct().ToList();
                containwordFieldName.AddRange(CurrentProjectInfo.WordTemplateConfigList.Select(x => x.BookMark).Distinct());
                // Each item gets a location button only if its field name, directly or after
                // mapping, is in that set; items without a field name are hidden.
                foreach (var item in CheckAndVerifyFileInfoList)
                {
                    if (String.IsNullOrEmpty(item.WordFieldName))
                    {
                        item.IsVisibilityLocation = Visibility.Hidden;
                    }
                    else if (containwordFieldName.Contains(item.WordFieldName))
                    {
                        item.IsVisibilityLocation = Visibility.Visible;
                    }
                    else
                    {
                        // The item's WordFieldName is replaced by the code from
                        // Env_RalvaDexNormal.GetLocationFieldCode, even when that comes back
                        // empty, and the set is checked again with the mapped code.
                        item.WordFieldName = Env_RalvaDexNormal.GetLocationFieldCode(item.WordFieldName);
                        if (!String.IsNullOrEmpty(item.WordFieldName))
                        {
                            if (containwordFieldName.Contains(item.WordFieldName))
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
                return CheckAndVerifyFileInfoList;
            }
            catch (Exception ex)
            {
                // The full exception is logged, and the caller gets a fresh list with one failed
                // item (Idx "1") carrying the exception message, with isPass false.
                LogHelper.WriteLog("自检数据验证错误:"+ex);
                isPass = false;
                ThreadSafeObservableCollection<CheckAndVerifyFileInfo> checkList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                checkList.Add(new CheckAndVerifyFileInfo()
                {
                    Idx = "1",
                    CheckContent = "验证参数配置",
                    CheckResult = Const.CheckResult_No,
                    ErrorInfo = ex.Message,
                    IsVisibilityLocation = Visibility.Hidden,
                });

                return checkList;
            }
        }

        /// <summary>
        /// Builds the package zip at the view model's SavePath; genInfo is filled by ref and stays
        /// unchanged if the xml is missing.
        /// </summary>
        public override void GenerateFileBegin(bool isShowMsg, ref string genInfo)
        {
            var vm = ViewModelExtensions.GetVM<GenerateViewModel>();
            string err = "";
            // Needs the 标书.xml that the check method copies into Files\<ProjectID>; without it the
            // method returns, and the error is shown only when isShowMsg is true.
            if (!File.Exists(AppDomain.CurrentDomain.BaseDirectory + "Files\\" + vm.CurrentProjectInfo.ProjectID + "\\标书.xml"))
            {
                err = "标书格式错误，请先进行按格式丰富标书内容";
                if (isShowMsg)
                {
                    vm.MessageBoxService.Error(err);
                }
                return;
            }
		
            //项目文件存放目录
            string tenderFile = AppDomain.CurrentDomain.BaseDirectory + "Files\\" + vm.CurrentProjectInfo.ProjectID;
            string tenderFilePackage = "投标文件包";
            string PackageZippath = tenderFile + "\\" + tenderFilePackage;
            // The package folder is wiped and recreated on each run so that files from an earlier
            // build never reach the zip.
            if (Directory.Exists(PackageZippath))
            {
                Directory.Delete(PackageZippath, true);
            }
            Directory.CreateDirectory(PackageZippath);

            //电子投标文件目录
            string ZipTenderPath = PackageZippath + "\\01 " + Constant.DigitalBidingDocuments;
            if (Directory.Exists(ZipTenderPath))
            {
                Directory.Delete(ZipTenderPath, true);
            }
            Directory.CreateDirectory(ZipTenderPath);

            // This folder receives every attachment that does not match one of the special types
            // below.
            string ZipLowestPricePath = PackageZippath + "\\03 " + Constant.PricedBillOfQuantities; ;
            if (Directory.Exists(ZipLowestPricePath))
            {
                Directory.Delete(ZipLowestPricePath, true);
            }
            Directory.CreateDirectory(ZipLowestPricePath);

            //其他文档目录
            string ZipOtherFilePath = PackageZippath + "\\03 " + Constant.PdfEdition;
            // This folder is deleted here but only recreated when a video attachment exists, so
            // otherwise it is absent from the zip.
            if (Directory.Exists(ZipOtherFilePath))
            {
                Directory.Delete(ZipOtherFilePath, true);
            }
            string projectCode = vm.CurrentProjectInfo.ProjectCode;

            // Each mapped file is copied into the digital bid folder under the name ProjectCode +
            // value.
            foreach (var fileItem in ZipTenderFileListHast)
            {
                File.Copy(tenderFile + "\\" + fileItem.Key, ZipTenderPath + "\\" + projectCode + fileItem.Value, true);

                // For the xml copy, genInfo starts as "v:" then its MD5 and four root attributes,
                // joined by underscores.
                if (fileItem.Key == "标书.xml")
                {
                    string FilePathStr = ZipTenderPath + "\\" + projectCode + fileItem.Value;
                    string Md5str = FileEncryptTool.GetMD5(FilePathStr);

                    XElement xElement = XElement.Load(FilePathStr);

                    genInfo = string.Format("v:{0}_{1}_{2}_{3}_{4}", Md5str, XmlHelper.GetXmlAttributeValue(xElement, Constant.ApplyAppName), XmlHelper.GetXmlAttributeValue(xElement, Constant.ChargeCaLegalId), XmlHelper.GetXmlAttributeValue(xElement, Constant.ChargeOfficeCaOrganCode), XmlHelper.GetXmlAttributeValue(xElement, Constant.ChargeCaName));
                }
            }

            //电子文件pdf 文件包
            string ZipPdfEditionPath = PackageZippath + "\\04 " + Constant.PdfEdition;
            if (Directory.Exists(ZipPdfEditionPath))
            {
                Directory.Delete(ZipPdfEditionPath, true);
            }
            // The PDF edition folder is created only when SortIdxCompare returns true for
            // CurrentUpdateVersion against "6.40" with false; JSON attachments go there only if it
            // exists.
            if (FormatHelper.SortIdxCompare(vm.CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, "6.40", false))
            {
                Directory.CreateDirectory(ZipPdfEditionPath);
            }
            //投标文件协议
            string ZipJosnTenderPath = ZipLowestPricePath + "\\05 " + Constant.BiddingAgreement;
            if (Directory.Exists(ZipJosnTenderPath))
            {
                Directory.Delete(ZipJosnTenderPath, true);
            }
            // Same versions as the PDF test but in reversed order with true; the folder exists
            // only when this returns true.
            if (FormatHelper.SortIdxCompare("6.40", vm.CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, true))
            {
                Directory.CreateDirectory(ZipJosnTenderPath);
            }

            #region 导出未加密文件
            //查找是否存在附件文件
            string localResourdPath = vm.CurrentProjectInfo.AttachmentDir;
            // Created only on demand, when a private CA file is actually packed.
            string ZipConfigPath = PackageZippath + "\\10配置文件";
            if (Directory.Exists(ZipConfigPath))
            {
                Directory.Delete(ZipConfigPath, true);
            }
            // Works on a ToList copy of the attachments; entries whose file is missing on disk are
            // skipped without a message.
            foreach (var po in vm.CurrentProjectInfo.AttachmentFileInfoList.ToList())
            {
                string filePath = localResourdPath + po.RelativePath;
                if (File.Exists(filePath))
                {
                    // Videos are copied as FileName.FileFormat into the other-file folder, which
                    // is created on first use.
                    if (po.FileType == AttachmentType.VideoFile_视频文件)
                    {
                        if (!Directory.Exists(ZipOtherFilePath))
                        {
                            Directory.CreateDirectory(ZipOtherFilePath);
                        }
                        File.Copy(filePath, ZipOtherFilePath + "\\" + po.FileName + "." + po.FileFormat, true);
                    }
                    else if (po.FileType == AttachmentType.Json_JSON文件)
                    {
                        // A JSON attachment ending in .json goes to the PDF folder as ProjectCode
                        // + the type description + ".json" when that folder exists; otherwise it
                        // goes to the agreement folder as ProjectCode.pfx if that exists, else it
                        // is left out.
                        if (filePath.ToLower().EndsWith(".json") && Directory.Exists(ZipPdfEditionPath))
                        {
                            File.Copy(filePath, ZipPdfEditionPath + "\\" + projectCode + AttachmentType.Json_JSON文件.GetDescription() + ".json", true);
                        }
                        else if (Directory.Exists(ZipJosnTenderPath))
                        {
                            File.Copy(filePath, ZipJosnTenderPath + "\\" + projectCode + ".pfx", true);
                        }
                    }
                    else if (po.FileType == AttachmentType.PrivateCA_部分文件加密)
                    {
                        // Only when the 6.19 test used by the check method is false is the CA file
                        // packed, as ProjectCode + description + ".bak".
                        if (!FormatHelper.SortIdxCompare(vm.CurrentProjectInfo.UpdateVersionInfo.ConfigUpdateVersion, "6.19", true))
                        {
                            if (!Directory.Exists(ZipConfigPath))
                            {
                                Directory.CreateDirectory(ZipConfigPath);
                            }
                            File.Copy(filePath, ZipConfigPath + "\\" + projectCode + AttachmentType.PrivateCA_部分文件加密.GetDescription() + ".bak", true);
                        }
                    }
                    else
                    {
                        File.Copy(filePath, ZipLowestPricePath + "\\" + po.FileName + "." + po.FileFormat, true);
                    }
                }
            }
            #endregion
            // An intermediate zip is written under Files\<ProjectID>\zip before being copied to
            // SavePath.
            string OutZip = tenderFile + "\\zip";
            if (!Directory.Exists(OutZip))
            {
                Directory.CreateDirectory(OutZip);
            }
            // The extension is taken from SavePath, e.g. "...\bid.zip" gives ".zip", and the file
            // name is the current timestamp.
            var index = vm.SavePath.LastIndexOf('.');
            OutZip = OutZip + "\\" + DateTime.Now.ToString("yyyyMMddhhmmss") + vm.SavePath.Substring(index);
            try
            {
                // After zipping, the result overwrites SavePath, then the intermediate zip, the
                // package folder and the zip folder are removed, leaving only the file at
                // SavePath.
                ZipHelper.ZipFiles(PackageZippath, OutZip, false, true);
                File.Copy(OutZip, vm.SavePath, true);
                File.Delete(OutZip);
                Directory.Delete(PackageZippath, true);
                Directory.Delete(tenderFile + "\\zip", true);

                // The SHA-1 of the final file, then all MAC and disk-drive info, are appended with
                // underscores, giving "v:md5_a_b_c_d_sha1_macs_disks".
                var HashInfo = Ciac.EbidFile.Helper.FileHelper.SHA1File(vm.SavePath);//HashInfo
                genInfo = genInfo + string.Format("_{0}_{1}_{2}", HashInfo, string.Join("_", HardwareHelper.GetAllMacInfo()), string.Join("_", HardwareHelper.GetAllDiskDriveInfo()));
            }
            catch (Exception ex)
            {
                // On failure genInfo keeps only the xml part, the stack trace is logged, and the
                // message is shown only if isShowMsg is true.
                if (isShowMsg)
                {
                    vm.MessageBoxService.Info("生成文件错误,可能已被打开或移动:" + ex.Message);
                }
                LogHelper.WriteLog(ex.StackTrace);
                return;
            }

            // The success message appears only for interactive calls; the check build passes
            // false.
            if (isShowMsg)
            {
                vm.MessageBoxService.Info("生成文件成功");
            }
        }
    }
}
