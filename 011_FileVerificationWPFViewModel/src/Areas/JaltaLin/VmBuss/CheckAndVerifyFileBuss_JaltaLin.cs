/*
 * Builds the check results for a JaltaLin bid project and packages the bid file into one archive.
 * GetCheckAndVerifyFileInfoInfoList copies the template's bizmodel.xml to
 * Tenders\<ProjectID>\tenderbiz.xml and has CheckAndVerifyFileManager fill and check it. It then
 * adds ordering checks on date values taken from ProjectInfoList. If nothing failed, it builds a
 * temporary archive through GenerateFileBegin and runs it through CheckEbidFile. GenerateFileBegin
 * needs that tenderbiz.xml and writes to the shared GenerateViewModel's SavePath, which the check
 * swaps to a temp path around its call and restores afterwards.
 */
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.JaltaLin;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using Ciac.EbidFile;
using Caliburn.Micro;
using FileVerification.WPF.ViewModelBase;
namespace FileVerification.WPF.ViewModel.Areas.JaltaLin.VmBuss
{
    
    /// <summary>
    /// Validation and bid-file generation for the JaltaLin area. The date checks read values from the
    /// project's filled-in fields, and generation packages the tender files and attachments into
    /// one archive at the generate view model's SavePath.
    /// </summary>
    public class CheckAndVerifyFileBuss_JaltaLin : CheckVmBussBase
    {

        /// <summary>
        /// The window manager and message box service go to CheckVmBussBase; the constructor itself
        /// only fills the archive file map.
        /// </summary>
        public CheckAndVerifyFileBuss_JaltaLin(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
            // The key is the file name under the project's Tenders folder: the tenderbiz.xml the
            // check generates. The value is the name the file gets inside the archive's tender
            // folder, after a ProjectCode prefix.
            ZipTenderFileListHast = new Dictionary<string, string>();
            // Each entry added here is copied into the archive's tender folder by
            // GenerateFileBegin, but only the tenderbiz.xml key produces the hash and attribute
            // summary in genInfo.
            ZipTenderFileListHast.Add("tenderbiz.xml", "投标文件_电子签名正文.xml");
        }

        /// <summary>
        /// Each key must exist under Tenders\&lt;ProjectID&gt;, or File.Copy in GenerateFileBegin
        /// throws before that method's try block and the exception reaches its caller.
        /// </summary>
        public Dictionary<string, string> ZipTenderFileListHast;
        /// <summary>
        /// Returns the result rows and sets isPass. It returns null with isPass false when the
        /// fill-in step fails, and a single row with Idx "-1" when anything throws. Passing
        /// isCheckBuildFile false skips the archive build and CheckEbidFile step.
        /// </summary>
        public override ThreadSafeObservableCollection<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoInfoList(BidderFileInfo CurrentProjectInfo, out bool isPass, bool isCheckBuildFile = true)
        {
            try
            {
                // The template type is used both to name the cached template folder and to unzip
                // the template when that folder is missing.
                var templateFileType = XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "TemplateFileType");//模板类型
                // If that folder is missing, the template is unzipped and the folder it is unzipped to
                // is used.
                var path = AppDomain.CurrentDomain.BaseDirectory + "\\CheckFileTmp\\" + CurrentProjectInfo.TemplateFileName + templateFileType + "\\";
                if (!Directory.Exists(path))
                {
                    // A backslash is appended to the returned folder so "bizmodel.xml" can be
                    // joined to it by plain concatenation below.
                    path = ProjectFileManager.Instance.UnZipZbTemplateFile(CurrentProjectInfo, templateFileType) + "\\";
                }

                //准备文件
                var rootpath = AppDomain.CurrentDomain.BaseDirectory + "\\Tenders\\" + CurrentProjectInfo.ProjectID;
                // CreateDirectory does nothing if the folder exists. The copy overwrites, so each
                // check starts from a fresh bizmodel.xml and discards any tenderbiz.xml from an
                // earlier run.
                Directory.CreateDirectory(rootpath);
                File.Copy(path + "bizmodel.xml", rootpath + "\\tenderbiz.xml",true);
                // The flag is saved here and written back after the archive step, so the caller
                // sees its value from before the check, whatever GetGenerateFile or
                // GenerateFileBegin do to it.
                var isNeedUpdateWord = CurrentProjectInfo.IsNeedUpdateWord;

                var errorMsg = "";
                // GetGenerateFile gets the tenderbiz.xml copy, the config, both validation lists
                // and the template folder. On false, errorMsg carries the reason shown to the
                // user, and the caller gets null instead of a list.
                if (!CheckAndVerifyFileManager.GetGenerateFile(ref errorMsg, CurrentProjectInfo.TemplateFileType, CurrentProjectInfo,
                     rootpath + "\\tenderbiz.xml", CurrentProjectInfo.XElementConfig, CurrentProjectInfo.ValidateList, CurrentProjectInfo.TableValidateList, null, null, path))
                {
                    MessageBoxService.Warning("信息填入错误：" + errorMsg);
                    isPass = false;
                    return null;
                }

                CurrentProjectInfo.GetHideOrDiabledTableIds();

                var list = CheckAndVerifyFileManager.GetCheckAndVerifyFileInfo(CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, CurrentProjectInfo.ValidateList);

                //检查数据校验文件 写入行号
                ThreadSafeObservableCollection<CheckAndVerifyFileInfo> pList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();

                // isPass is true only when no row of the manager's list has CheckResult "未通过"; an
                // empty list passes. The date rows added below don't change it, since their
                // CheckResult is "成功".
                isPass = true;
                isPass &= list.All(x => x.CheckResult != "未通过");
                pList.AddRange(list);

                // Each lookup takes the first field with that WordFieldName. No match or an empty
                // value gives null, and null skips every check that uses the value. A non-empty
                // value goes through DateTime.Parse with the current culture; text that isn't a
                // date throws and ends in the catch block as the single failure row.
                var tbName = CurrentProjectInfo.ProjectInfoList
                    .Where(x => x.WordFieldName == "投标文件名称")
                    .Select(x => string.IsNullOrEmpty(x.Value) ? default(DateTime?) : DateTime.Parse(x.Value))
                    .FirstOrDefault();

                var tbNum = CurrentProjectInfo.ProjectInfoList
                    .Where(x => x.WordFieldName == "投标文件编号")
                    .Select(x => string.IsNullOrEmpty(x.Value) ? default(DateTime?) : DateTime.Parse(x.Value))
                    .FirstOrDefault();

                var xystl = CurrentProjectInfo.ProjectInfoList
                    .Where(x => x.WordFieldName == "下响应优惠价格表电子标书/谈判响应文件正文")
                    .Select(x => string.IsNullOrEmpty(x.Value) ? default(DateTime?) : DateTime.Parse(x.Value))
                    .FirstOrDefault();

                var yj = CurrentProjectInfo.ProjectInfoList
                    .Where(x => x.WordFieldName == "下经评审合格的谈判响应文件的响应优惠价格表")
                    .Select(x => string.IsNullOrEmpty(x.Value) ? default(DateTime?) : DateTime.Parse(x.Value))
                    .FirstOrDefault();

                // Hidden fields are left out here, and either of two names is accepted; the first
                // visible match in list order wins.
                var dw = CurrentProjectInfo.ProjectInfoList
                    .Where(x => !x.IsHide && (x.WordFieldName == "下谈判响应文件的响应优惠价格的单位授权书签字盖章坐标" || x.WordFieldName == "下谈判响应文件的单位授权书签字盖章坐标"))
                    .Select(x => string.IsNullOrEmpty(x.Value) ? default(DateTime?) : DateTime.Parse(x.Value))
                    .FirstOrDefault();

                var dn = CurrentProjectInfo.ProjectInfoList
                    .Where(x => x.WordFieldName == "组织必备条件和其他要求坐标")
                    .Select(x => string.IsNullOrEmpty(x.Value) ? default(DateTime?) : DateTime.Parse(x.Value))
                    .FirstOrDefault();

                var xj = CurrentProjectInfo.ProjectInfoList
                    .Where(x => x.WordFieldName == "谈判响应文件正文信息坐标(续)")
                    .Select(x => string.IsNullOrEmpty(x.Value) ? default(DateTime?) : DateTime.Parse(x.Value))
                    .FirstOrDefault();

                var ls = CurrentProjectInfo.ProjectInfoList
                    .Where(x => x.WordFieldName == "谈判响应文件正文信息坐标")
                    .Select(x => string.IsNullOrEmpty(x.Value) ? default(DateTime?) : DateTime.Parse(x.Value))
                    .FirstOrDefault();

                var cbdj = CurrentProjectInfo.ProjectInfoList
                    .Where(x => x.WordFieldName == "下付费项的电子标书预算单签名盖章坐标")
                    .Select(x => string.IsNullOrEmpty(x.Value) ? default(DateTime?) : DateTime.Parse(x.Value))
                    .FirstOrDefault();

                // Example: if tbName is day D at noon, tbNum at noon on D+3 adds the row, while
                // tbNum at noon on D+4 is not earlier than D+4 and adds nothing.
                if(tbName!=null&& tbNum!=null)
                {
                    if(tbNum.Value< tbName.Value.AddDays(4))
                    {
                        // Idx is the row's position in pList, counting from 1, at the moment it is
                        // added.
                        pList.Add(new CheckAndVerifyFileInfo()
                        {
                            CheckContent = "数据校验",
                            CheckResult = "成功",
                            ErrorInfo = "投标文件编号-投标文件名称 日期差距小于7天",
                            Idx = (pList.Count + 1).ToString(),
                            IsVisibilityLocation = System.Windows.Visibility.Visible,
                            WordFieldName = "投标文件编号"
                        });
                    }
                }

                if (dn != null && tbNum != null)
                {
                    // The comparison is inclusive, so equal values also add the row.
                    if (dn.Value <= tbNum.Value)
                    {
                        pList.Add(new CheckAndVerifyFileInfo()
                        {
                            CheckContent = "数据校验",
                            CheckResult = "成功",
                            ErrorInfo = "组织必备条件和其他要求坐标 在 投标文件编号 之前",
                            Idx = (pList.Count + 1).ToString(),
                            IsVisibilityLocation = System.Windows.Visibility.Visible,
                            WordFieldName = "组织必备条件和其他要求坐标"
                        });
                    }
                }

                // Both null checks sit in the condition itself, so the comparison runs only when
                // both values are present.
                if (ls != null && dn != null && ls.Value <= dn.Value)
                {
                    pList.Add(new CheckAndVerifyFileInfo()
                    {
                        CheckContent = "数据校验",
                        CheckResult = "成功",
                        ErrorInfo = "组织必备条件和其他要求坐标-投标文件编号 日期差距小于7天",
                        Idx = (pList.Count + 1).ToString(),
                        IsVisibilityLocation = System.Windows.Visibility.Visible,
                        WordFieldName = "谈判响应文件正文信息坐标"
                    });
                }

                if (ls != null && xj != null)
                {
                    // Uses the same four-day window as the first check: the row is added when xj
                    // is earlier than ls plus four days.
                    if (xj.Value < ls.Value.AddDays(4))
                    {
                        pList.Add(new CheckAndVerifyFileInfo()
                        {
                            CheckContent = "数据校验",
                            CheckResult = "成功",
                            ErrorInfo = "谈判响应文件正文信息坐标-谈判响应文件正文信息坐标(续) 需要在 谈判响应文件正文信息坐标 之前",
                            Idx = (pList.Count + 1).ToString(),
                            IsVisibilityLocation = System.Windows.Visibility.Visible,
                            WordFieldName = "谈判响应文件正文信息坐标(续)"
                        });
                    }
                }


                if (cbdj != null && xj != null)
                {
                    // Inclusive: the row is added when cbdj is on or before xj.
                    if (cbdj.Value <= xj.Value)
                    {
                        pList.Add(new CheckAndVerifyFileInfo()
                        {
                            CheckContent = "数据校验",
                            CheckResult = "成功",
                            ErrorInfo = "下付费项的电子标书预算单签名盖章坐标-谈判响应文件正文信息坐标(续) 需要在 在 下付费项的电子标书预算单签名盖章坐标 之前",
                            Idx = (pList.Count + 1).ToString(),
                            IsVisibilityLocation = System.Windows.Visibility.Visible,
                            WordFieldName = "下付费项的电子标书预算单签名盖章坐标"
                        });
                    }
                }

                if (xystl != null && cbdj != null )
                {
                    // Inclusive: the row is added when xystl is on or before cbdj.
                    if(xystl.Value <= cbdj.Value)
                    {
                        pList.Add(new CheckAndVerifyFileInfo()
                        {
                            CheckContent = "数据校验",
                            CheckResult = "成功",
                            ErrorInfo = "下付费项的电子标书预算单签名盖章坐标-下谈判响应文件的响应优惠价格的单位授权书 日期差距小于7天",
                            Idx = (pList.Count + 1).ToString(),
                            IsVisibilityLocation = System.Windows.Visibility.Visible,
                            WordFieldName = "下响应优惠价格表电子标书/谈判响应文件正文"
                        });
                    }
                }

                if (yj != null && xystl != null)
                {
                    // The row is added when yj is earlier than xystl plus four days.
                    if (yj.Value < xystl.Value.AddDays(4))
                    {
                        pList.Add(new CheckAndVerifyFileInfo()
                        {
                            CheckContent = "数据校验",
                            CheckResult = "成功",
                            ErrorInfo = "下响应优惠价格表电子标书/谈判响应文件正文-下经评审合格的谈判响应文件的响应优惠价格表 需要在 下经评审合格的谈判响应文件的响应优惠价格表 之后",
                            Idx = (pList.Count + 1).ToString(),
                            IsVisibilityLocation = System.Windows.Visibility.Visible,
                            WordFieldName = "下经评审合格的谈判响应文件的响应优惠价格表"
                        });
                    }
                }

                if (yj != null && dw != null)
                {
                    // Inclusive: the row is added when dw is on or before yj.
                    if (dw.Value <= yj.Value)
                    {
                        pList.Add(new CheckAndVerifyFileInfo()
                        {
                            CheckContent = "数据校验",
                            CheckResult = "成功",
                            ErrorInfo = "下谈判响应文件的响应优惠价格的单位授权书-下响应优惠价格表电子标书/谈判响应文件正文 需要在 下谈判响应文件的响应优惠价格的单位授权书 之前",
                            Idx = (pList.Count + 1).ToString(),
                            IsVisibilityLocation = System.Windows.Visibility.Visible,
                            WordFieldName = "下谈判响应文件的响应优惠价格的单位授权书签字盖章坐标"
                        });
                    }
                }

                // The entries added above never hold "未通过", so this runs only when the manager's
                // list had no failure and the caller asked for the bid file check.
                if (isCheckBuildFile &&!pList.Any(x => x.CheckResult == "未通过"))
                {
                    //调用外部组件的方法效验
                    var ebidFile = AppDomain.CurrentDomain.BaseDirectory + "\\Tenders\\" + CurrentProjectInfo.ProjectID + "\\tender.ebid";
                    // The filled tenderbiz.xml is also kept beside it as tender.ebid, overwriting
                    // any earlier copy.
                    File.Copy(AppDomain.CurrentDomain.BaseDirectory + "\\Tenders\\" + CurrentProjectInfo.ProjectID + "\\tenderbiz.xml", ebidFile, true);

                    // SavePath on the shared GenerateViewModel is saved and replaced with a random
                    // temp .ebid path, so GenerateFileBegin writes its archive there instead of to
                    // the user's chosen target.
                    var vm = ViewModelExtensions.GetVM<GenerateViewModel>(false);
                    var savePath = vm.SavePath;
                    vm.SavePath = Path.GetTempPath() + Guid.NewGuid().ToString() + ".ebid";
                    try
                    {
                    var genInfo = "";
                    // isShowMsg is false, so no message box appears; the genInfo text is not used.
                    // GenerateFileBegin returns quietly on its own failures, so a missing archive
                    // shows up only through CheckEbidFile.
                    GenerateFileBegin(false, ref genInfo);
                    CheckEbidFile vm3 = new CheckEbidFile();
                    // The checker gets the temp archive and a new, random temp folder path.
                    vm3.Initialize(vm.SavePath, 4, Path.GetTempPath() + Guid.NewGuid().ToString());
                    vm3.FileVerify();
                    // A non-empty ErrMsg is turned into result rows by GenEbidFileErrorInfo and
                    // fails the whole check.
                    if (!string.IsNullOrEmpty(vm3.ErrMsg))
                    {

                        GenEbidFileErrorInfo(CurrentProjectInfo, pList, vm3.ErrMsg, new string[] { "投标文件.ebid" });


                        isPass = false;
                    }

                    }
                    finally
                    {
                        // This runs even when generation or verification throws. The temp archive
                        // is removed, since File.Delete does not throw for a missing file, and
                        // SavePath is restored before the exception goes on to the outer catch.
                        File.Delete(vm.SavePath);
                        vm.SavePath = savePath;
                    }
                }

                CurrentProjectInfo.IsNeedUpdateWord = isNeedUpdateWord;

                // The known location names are the comma-separated ContainwordFieldName entries
                // plus every BookMark. Overlaps between the two parts don't matter to the Contains
                // tests below.
                var containwordFieldNames = CurrentProjectInfo.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.ContainwordFieldName))
                    .SelectMany(x => x.ContainwordFieldName.Split(',')).Distinct().ToList();

                containwordFieldNames.AddRange(CurrentProjectInfo.WordTemplateConfigList
                    .Select(x => x.BookMark)
                    .Distinct());

                // An empty field name hides the row's location. A name found directly in the list
                // shows it. Otherwise the name is mapped through
                // Env_JaltaLin.GetLocationFieldCode, and the mapped name decides.
                foreach (var item in pList)
                {
                    if (string.IsNullOrEmpty(item.WordFieldName))
                    {
                        item.IsVisibilityLocation = System.Windows.Visibility.Collapsed;
                    }
                    else if (containwordFieldNames.Contains(item.WordFieldName))
                    {
                        item.IsVisibilityLocation = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        // The row's WordFieldName is overwritten with the mapped code even when
                        // that code is empty, so the row keeps the mapped name afterwards.
                        item.WordFieldName = Env_JaltaLin.GetLocationFieldCode(item.WordFieldName);
                        if (!string.IsNullOrEmpty(item.WordFieldName))
                        {
                            if (containwordFieldNames.Contains(item.WordFieldName))
                            {
                                item.IsVisibilityLocation = System.Windows.Visibility.Visible;
                            }
                            else
                            {
                                item.IsVisibilityLocation = System.Windows.Visibility.Collapsed;
                            }
                        }
                        else
                        {
                            item.IsVisibilityLocation = System.Windows.Visibility.Collapsed;
                        }
                    }
                }


                return pList;
            }
            catch (Exception ex)
            {
                // Any exception in the check, including DateTime.Parse failures, is logged and
                // reported as one row with Idx "-1" carrying the exception message, with its
                // location hidden.
                LogHelper.WriteLog("投标文件验证异常" + ex);
                isPass = false;
                ThreadSafeObservableCollection<CheckAndVerifyFileInfo> pList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                pList.Add(new CheckAndVerifyFileInfo()
                {
                    Idx = (-1).ToString(),
                    CheckContent = "投标文件验证",
                    CheckResult = "失败",
                    ErrorInfo = ex.Message,
                    IsVisibilityLocation = Visibility.Collapsed
                });
                return pList;
            }
        }

        /// <summary>
        /// Builds the folder tree 信封数据生成工具 with 投标文件, 投标附件 and, when pictures exist, 分项预算 under
        /// Tenders\&lt;ProjectID&gt;. It zips that tree to a timestamped file under VerifyResult,
        /// copies the zip to vm.SavePath and removes the working folders. genInfo receives a text
        /// summary of the hashes and the machine's MAC addresses and disk serials.
        /// </summary>
        public override void GenerateFileBegin(bool isShowMsg, ref string genInfo)
        {
            var vm = ViewModelExtensions.GetVM<GenerateViewModel>(false);

            var msg = "";
            // Without the tenderbiz.xml written by the check nothing is built, and genInfo keeps
            // the value it came in with.
            if (!File.Exists(AppDomain.CurrentDomain.BaseDirectory + "\\Tenders\\" + vm.CurrentProjectInfo.ProjectID + "\\" + "tenderbiz.xml"))
            {
                msg = "请先填写信息";
                if (isShowMsg)
                {
                    vm.MessageBoxService.Error(msg);
                }
                return;
            }

            //准备文件
            var rootpath = AppDomain.CurrentDomain.BaseDirectory + "\\Tenders\\" + vm.CurrentProjectInfo.ProjectID;
            var outerDirName = "信封数据生成工具";
            var outerPath = rootpath + "\\" + outerDirName;
            // A folder left from an earlier build is removed so the archive holds only this run's
            // files.
            if (Directory.Exists(outerPath))
            {
                Directory.Delete(outerPath, true);
            }
            Directory.CreateDirectory(outerPath);

            var zipTenderPath = outerPath + "\\投标文件";
            if (Directory.Exists(zipTenderPath))
            {
                Directory.Delete(zipTenderPath, true);
            }
            Directory.CreateDirectory(zipTenderPath);

            var fjPath = outerPath + "\\投标附件";
            if (Directory.Exists(fjPath))
            {
                Directory.Delete(fjPath, true);
            }
            Directory.CreateDirectory(fjPath);

            // This folder is not recreated here; it is created only when the first picture
            // attachment is copied, so without pictures it does not exist.
            var YsdPath = outerPath + "\\分项预算";
            if (Directory.Exists(YsdPath))
            {
                Directory.Delete(YsdPath, true);
            }

            var xxtldoc = vm.CurrentProjectInfo.ProjectCode ;
            foreach (var item in ZipTenderFileListHast)
            {
                // The archive name is ProjectCode followed by the map's value; for example,
                // ProjectCode "A1" gives "A1投标文件_电子签名正文.xml".
                File.Copy(rootpath + "\\" + item.Key, zipTenderPath + "\\" + xxtldoc + item.Value, true);
                if(item.Key == "tenderbiz.xml")
                {
                    var targetFile = zipTenderPath + "\\" + xxtldoc + item.Value;
                    // The hash of the copied file and four root-element attributes of the XML form
                    // the first part of genInfo, replacing any earlier value.
                    var sha = FileEncryptTool.GetMD5(targetFile);
                    var xe = XElement.Load(targetFile);
                    genInfo = string.Format("投标文件生成;投标文件SHA:{0};标书顺序编码:{1};标段序号:{2};标书编制工具序列号（CA证书序列号）:{3};投标文件加密工具版本号:{4}", sha,
                        XmlHelper.GetXmlAttributeValue(xe, "TrgCtgCode"),
                        XmlHelper.GetXmlAttributeValue(xe, "bidIndex"),
                        XmlHelper.GetXmlAttributeValue(xe, "bidProg"),
                        XmlHelper.GetXmlAttributeValue(xe, "Ver"));
                }
            } 


            var attachmentList = vm.CurrentProjectInfo.AttachmentFileInfoList.ToList();
            var attachmentDir = vm.CurrentProjectInfo.AttachmentDir;
            // Attachments whose source file is missing are skipped without a message. Pictures go
            // to 分项预算 and all other attachments to 投标附件.
            foreach (var item in attachmentList)
            {
                // The path is joined by plain concatenation, so RelativePath must begin with a
                // separator or AttachmentDir must end with one.
                var copypath = attachmentDir + item.RelativePath;
                if (File.Exists(copypath))
                {
                    if (item.FileType == AttachmentType.FileType_Picture)
                    {
                        if (!Directory.Exists(YsdPath))
                        {
                            Directory.CreateDirectory(YsdPath);
                        }

                        // Target names are FileName plus "." plus FileFormat, for example "报价" and
                        // "pdf" give "报价.pdf". Two attachments with the same name and format
                        // overwrite each other.
                        File.Copy(copypath, YsdPath + "\\" + item.FileName + "." + item.FileFormat, true);
                    }
                    else
                    {
                        File.Copy(copypath, fjPath + "\\" + item.FileName + "." + item.FileFormat, true);
                    }
                }
            }

            var sealDirPath = rootpath + "\\VerifyResult";
            if (!Directory.Exists(sealDirPath))
            {
                Directory.CreateDirectory(sealDirPath);
            }

            // This takes the extension of SavePath including its dot. A SavePath without a dot
            // gives -1, and the Substring call below then throws before the try block.
            var guid = vm.SavePath.LastIndexOf('.');

            // The zip is named by the current time plus that extension, for example yyyyMMddHHmmss
            // followed by ".ebid".
            sealDirPath = sealDirPath + "\\" + DateTime.Now.ToString("yyyyMMddHHmmss") + vm.SavePath.Substring(guid);

            try
            {
                //打包文件
                ZipHelper.ZipFiles(outerPath, sealDirPath, false, true);
                // The zip is first written under VerifyResult and only then copied to SavePath;
                // afterwards the zip, the working tree and the whole VerifyResult folder are
                // deleted.
                File.Copy(sealDirPath, vm.SavePath, true);
                File.Delete(sealDirPath);
                Directory.Delete(outerPath, true);

                Directory.Delete(rootpath + "\\VerifyResult", true);
                // The SHA-1 of the final archive and the comma-joined MAC addresses and disk
                // serials are appended to genInfo on new lines.
                var sha = Ciac.EbidFile.Helper.FileHelper.SHA1File(vm.SavePath);
                genInfo = genInfo + string.Format("\r\n投标文件加密工具可执行文件SHA-1号:{0};\r\n编制工具网卡物理地址码:{1};\r\n投标文件生成计算机硬盘序列号:{2}", sha, string.Join(",", HardwareHelper.GetAllMacInfo()), string.Join(",", HardwareHelper.GetAllDiskDriveInfo()));
            }
            catch (Exception ex)
            {
                // On any failure while packaging, genInfo keeps only the hash and attribute part;
                // a message appears only when isShowMsg is true, and the stack trace is logged.
                if (isShowMsg)
                {
                    vm.MessageBoxService.Error("生成投标文件失败：" + ex.Message);
                }
                LogHelper.WriteLog(ex.StackTrace);

                return;
            }
            // The success message is shown only for user-started generation; the check's call
            // passes false and shows nothing.
            if (isShowMsg)
            {
                vm.MessageBoxService.Info("生成投标文件成功");
            }
        }
    }
}
