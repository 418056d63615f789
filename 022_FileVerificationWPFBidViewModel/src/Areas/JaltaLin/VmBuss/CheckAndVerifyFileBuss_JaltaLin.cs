/*
 * Checks a JaltaLin bid project and packs it into a bid file, with both steps sharing one
 * GenerateViewModel. The check copies the template Main.ebid into the project folder and
 * regenerates it. It then collects rule results and adds its own checks on specific-location
 * fields, required imports and the business unit setting. If nothing has failed, it runs
 * GenerateFileBegin into a temporary path, verifies that file with CheckEbidFile, and puts the
 * real SavePath back. GenerateFileBegin stages attachments and the files listed in
 * ZipBidderFileListHast under a per-project folder, zips them to SavePath, and builds genInfo XML
 * fragments from hashes, bidder attributes and hardware lists.
 */
using Caliburn.Micro;
using Ciac.EbidFile;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.JaltaLin;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using Environment = FileVerification.EnvironmentUtil.BaseEnv.Areas.JaltaLin.Env_JaltaLin;


namespace FileVerification.WPF.Bid.ViewModel.Areas.JaltaLin.VmBuss
{
    /// <summary>
    /// 投标文件校验以及生成业务类
    /// 此类只处理数据业务
    /// </summary>
    public class CheckAndVerifyFileBuss_JaltaLin : CheckVmBussBase
    {
        /// <summary>
        /// Maps each file name in the project folder (Main.ebid is the one the check generates)
        /// to the suffix it gets after the
        /// project code when packed. For example, with project code "P1", Main.ebid is packed as
        /// "P1_Main.ebid" and BidFile.BidInfo as "P1_Info.ebid". GenerateFileBegin copies every
        /// entry, so both source files must exist.
        /// </summary>
        public Dictionary<string, string> ZipBidderFileListHast;
        /// <summary>
        /// Registers exactly two files for packing; GenerateFileBegin copies each key from the
        /// project BaseDir, so adding an entry here means that file must also exist there.
        /// </summary>
        public CheckAndVerifyFileBuss_JaltaLin(IWindowManager windowManager, IMessageBoxService messageBoxService) :
           base(windowManager, messageBoxService)
        {
            ZipBidderFileListHast = new Dictionary<string, string>();
            ZipBidderFileListHast.Add("Main.ebid", "_Main.ebid");
            ZipBidderFileListHast.Add("BidFile.BidInfo", "_Info.ebid");
        }
        /// <summary>
        /// 获取检验结果
        /// </summary> 
        public override ThreadSafeObservableCollection<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoInfoList(BidderFileInfo CurrentProjectInfo, out bool isPass, bool isCheckBuildFile = true)
        {
            bool _isNeedUpdateWordLocal = false;
            try
            {
                // The TemplateFileName attribute of the project config names the template folder
                // here, and it is read again later to decide whether the business unit checks
                // apply.
                var templateFilename = XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "TemplateFileName"); ;
                // The parts are joined with no separator added between the project's
                // TemplateFileName and the attribute. The trailing backslash lets later code
                // append "Main.ebid" directly.
                var path = AppDomain.CurrentDomain.BaseDirectory + @"\Template\TemplateFiles" + CurrentProjectInfo.TemplateFileName + templateFilename + "\\";
                if (!Directory.Exists(path))
                {
                    // When the unpacked template folder is missing, the template is unzipped and
                    // the returned path is used as is, with file names appended directly to it.
                    path = StaticObj.MainBuss.UnZipBidTemplateFile(CurrentProjectInfo, templateFilename);
                }
                // BaseDir is also joined to file names by plain concatenation, so it has to end
                // with a separator.
                var xmlPath = CurrentProjectInfo.BaseDir;
                //复制模版中的配置文件
                File.Copy($"{path}Main.ebid", $"{xmlPath}Main.ebid", true);
                // Saved here and written back to the project after the checks, because generation
                // and the trial build run in between; the catch path does not write it back.
                _isNeedUpdateWordLocal = CurrentProjectInfo.IsNeedUpdateWord;
                string sss = string.Empty;
                // GetGenerateFile works on the Main.ebid just copied and reports text through sss.
                // On failure the method returns null with isPass false, so callers must handle a
                // null list.
                if (!CheckAndVerifyFileManager.GetGenerateFile(ref sss, CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, $"{xmlPath}Main.ebid", CurrentProjectInfo.XElementConfig, CurrentProjectInfo.ValidateList, CurrentProjectInfo.TableValidateList, null, null, path))
                {
                    MessageBoxService.Warning("请打开最新程序生成投标文件。" + sss);
                    isPass = false;
                    return null;
                }
                CurrentProjectInfo.GetHideOrDiabledTableIds();
                var checkAndVerifyFileInfoInfoListInfo = CheckAndVerifyFileManager.GetCheckAndVerifyFileInfo(CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, CurrentProjectInfo.ValidateList, null);
                ThreadSafeObservableCollection<CheckAndVerifyFileInfo> CheckAndVerifyFileInfoInfoList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                isPass = true;
                // All on an empty rule list is true, so isPass stays true when the rule check
                // returns nothing.
                isPass = isPass && checkAndVerifyFileInfoInfoListInfo.All(x => x.CheckResult != "未通过");
                CheckAndVerifyFileInfoInfoList.AddRange(checkAndVerifyFileInfoInfoListInfo);
                //几项必填项检查.
                var projectTenderName = CurrentProjectInfo.ProjectInfoList.Where(x => x.Name == "进场确认书编号").Select(x => x.Value).FirstOrDefault();
                var projectbusinessunit = CurrentProjectInfo.ProjectInfoList.Where(x => x.Name == "业务单元名称").Select(x => x.Value).FirstOrDefault();
                // Each row of this table has its own TabRows dictionary, whose values are the
                // fields matched by Name below.
                var proejctMaterialTeam = CurrentProjectInfo.ProjectTableList.FirstOrDefault(x => x.Name == "标段号");
                if (proejctMaterialTeam != null && proejctMaterialTeam.TabRows != null)
                {
                    foreach (var item in proejctMaterialTeam.TabRows)
                    {
                        // Only rows that carry a field 标段 with exactly this value are compared
                        // against the project info.
                        if (item.TabRows.Values.Any(y => y.Name == "标段" && y.Value == "投标文件特定位置字段校验"))
                        {
                            var titleV = item.TabRows.Values.FirstOrDefault(y => y.Name == "标段号");
                            if (titleV != null)
                            {
                                // Both sides are null-coalesced and trimmed, so " A" matches "A"
                                // and a null matches an empty value.
                                if ((titleV.Value ?? "").Trim() != (projectTenderName ?? "").Trim())
                                {
                                    // Idx continues the numbering of the list; with 5 rows already
                                    // present this row gets "6".
                                    CheckAndVerifyFileInfoInfoList.Add(new CheckAndVerifyFileInfo
                                    {
                                        Idx = (CheckAndVerifyFileInfoInfoList.Count + 1).ToString(),
                                        CheckContent = "投标文件特定位置字段校验",
                                        CheckResult = "未通过",
                                        ErrorInfo = "当前标书对应标段号与特定位置字段【进场确认书编号】不匹配,请检查。",
                                        WordFieldName = "定位标识"
                                    });
                                    isPass = false;
                                }
                            }
                            // The same row is checked a second time, now comparing its business
                            // unit code with the 业务单元名称 project value.
                            titleV = item.TabRows.Values.FirstOrDefault(y => y.Name == "业务单元代码");
                            if (titleV != null)
                            {
                                if ((titleV.Value ?? "").Trim() != (projectbusinessunit ?? "").Trim())
                                {
                                    CheckAndVerifyFileInfoInfoList.Add(new CheckAndVerifyFileInfo
                                    {
                                        Idx = (CheckAndVerifyFileInfoInfoList.Count + 1).ToString(),
                                        CheckContent = "投标文件特定位置字段校验",
                                        CheckResult = "未通过",
                                        ErrorInfo = "当前标书对应业务单元代码与特定位置字段【业务单元名称】不匹配,请检查。",
                                        WordFieldName = "定位标识"
                                    });
                                    isPass = false;
                                }
                            }
                        }
                    }
                }

                // A row is selected when it must be imported and is not marked imported, or when
                // its bill import flag is set and the bill import is not done. Using "== true" and
                // "!= true" means a null flag counts as not set or not done.
                var importBillFile = CurrentProjectInfo.WordTemplateConfigList.Where(x => (x.IsMustImport == true && x.IsImported != true)
               || (x.IsImportBillFxzb == true && x.IsImportBillFxzbed != true)).ToList();
                if (importBillFile != null && importBillFile.Count > 0)
                {
                    // isPass is cleared for every selected row, but only rows with IsImported not
                    // true get a result entry. A row selected only by the bill condition fails the
                    // check without a listed row.
                    isPass = false;
                    foreach (var item in importBillFile)
                    {
                        if (item.IsImported != true)
                        {
                            // The location key is "Idx.ParentIdx"; for example Idx 3 and ParentIdx
                            // 1 give "3.1".
                            CheckAndVerifyFileInfoInfoList.Add(new CheckAndVerifyFileInfo
                            {
                                CheckContent = item.Name,
                                CheckResult = "未通过",
                                ErrorInfo = "必须导入的文件为导入",
                                Idx = (CheckAndVerifyFileInfoInfoList.Count + 1).ToString(),
                                IsVisibilityLocation = Visibility.Visible,
                                WordFieldName = $"{item.Idx}.{item.ParentIdx}"
                            });
                        }
                    }
                }
                //以下内容是生成校验
                //排序为11.1/11.2/13为只生成分段投标文件
                if (XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "TemplateFileName").SortIdxCompare("11.2", true))
                {
                    //生成分段投标文件需要业务单元代码
                    if (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "$Project_100_0_1"))
                    {
                        // name is the value currently stored for $Project_100_0_1. isHaveTab is
                        // true when BidSectionTable has a row whose FieldCode field holds
                        // $Project_104_0_0.
                        string name = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "$Project_100_0_1").Select(x => x.Value).FirstOrDefault();
                        var isHaveTab = CurrentProjectInfo.ProjectTableList.Any(x => x.Id == "BidSectionTable" && x.TabRows != null
                            && x.TabRows.Any(y => y.TabRows.Any(z => z.Value.Name == "FieldCode" && z.Value.Value == "$Project_104_0_0")));
                        //特定位置中没有标段号这一栏，却使用于生成时读取了业务单元代码。
                        if (isHaveTab && name != "$Project_104_0_0")
                        {
                            // This case fires when the section table uses the $Project_104_0_0
                            // code but the business unit value is something else.
                            CheckAndVerifyFileInfoInfoList.Add(new CheckAndVerifyFileInfo
                            {
                                CheckContent = "业务单元名称必须为“业务单元代码”",
                                WordFieldName = "$Project_100_0_1",
                                CheckResult = "未通过",
                                ErrorInfo = "当前模板的业务单元名称，请进入特定位置重新配置为业务单元代码",
                                Idx = (CheckAndVerifyFileInfoInfoList.Count + 1).ToString(),
                                IsVisibilityLocation = Visibility.Visible
                            });
                            isPass = false;
                        }
                        else if (isHaveTab == false && name == "$Project_104_0_0")
                        {
                            // This is the reverse case: the table lacks that code, yet the
                            // business unit value is set to it.
                            CheckAndVerifyFileInfoInfoList.Add(new CheckAndVerifyFileInfo
                            {
                                CheckContent = "业务单元名称必须为“业务单元代码”",
                                WordFieldName = "$Project_100_0_1",
                                CheckResult = "未通过",
                                ErrorInfo = "当前模板的业务单元代码，请进入特定位置重新配置为业务单元名称",
                                Idx = (CheckAndVerifyFileInfoInfoList.Count + 1).ToString(),
                                IsVisibilityLocation = Visibility.Visible
                            });
                            isPass = false;
                        }

                    }
                }

                //IsCheckBuildFile为false 校验技术评分载入方案模板时不校验
                if (isCheckBuildFile)
                {
                    // The trial build runs only when no row has failed so far, counting the rule
                    // results and the checks above.
                    if (!CheckAndVerifyFileInfoInfoList.Any(x => x.CheckResult == "未通过"))
                    {
                        // GenerateFileBegin reads its target from this shared view model, so
                        // SavePath is swapped to a temp name for the trial build.
                        var currentSavePath = ViewModelExtensions.GetVM<GenerateViewModel>(false);
                        var savePath = currentSavePath.SavePath;
                        // The temp name ends in ".ebid", and GenerateFileBegin takes that
                        // extension from the last '.' of SavePath for its intermediate zip.
                        currentSavePath.SavePath = Path.GetTempPath() + Guid.NewGuid().ToString() + "Checkfile.ebid";
                        try
                        {
                        string ss = "";
                        // With isShowMsg false, an early return inside GenerateFileBegin shows
                        // nothing, and the verification below still runs against the temp path.
                        GenerateFileBegin(false, ref ss);
                        //文件和公章的的校验
                        CheckEbidFile check = new CheckEbidFile();
                        check.Initialize(currentSavePath.SavePath, 4, Path.GetTempPath() + Guid.NewGuid().ToString());
                        check.FileVerify();
                        if (!string.IsNullOrEmpty(check.ErrMsg))
                        {
                            // The verifier's error text is turned into result rows, with "公章"
                            // passed along to GenEbidFileErrorInfo.
                            GenEbidFileErrorInfo(CurrentProjectInfo, CheckAndVerifyFileInfoInfoList, check.ErrMsg, new string[] { "公章" });
                            isPass = false;
                        }
                        // Removes the temporary bid file. If an exception occurs before this line,
                        // the finally block still restores SavePath.
                        File.Delete(currentSavePath.SavePath);
                        }
                        finally
                        {
                            // Restoring in finally keeps the user's real save path even when the
                            // trial build or the verification throws.
                            currentSavePath.SavePath = savePath;
                        }
                    }
                }
                CurrentProjectInfo.IsNeedUpdateWord = _isNeedUpdateWordLocal;
                // Collects every field name known to the Word template config. Comma lists such as
                // "A,B" split into A and B, and bookmarks are added too. These names decide which
                // rows get a visible locate button.
                var builderFiledNames = CurrentProjectInfo.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.ContainwordFieldName)).SelectMany(x => x.ContainwordFieldName.Split(',')).Distinct().ToList();
                builderFiledNames.AddRange(CurrentProjectInfo.WordTemplateConfigList.Select(x => x.BookMark).Distinct());
                // Visibility is recomputed for every row here, which overrides the Visible values
                // set when the rows were added.
                foreach (var item in CheckAndVerifyFileInfoInfoList)
                {
                    if (string.IsNullOrEmpty(item.WordFieldName))
                    {
                        item.IsVisibilityLocation = Visibility.Hidden;
                    }
                    else
                    {
                        if (builderFiledNames.Contains(item.WordFieldName))
                        {
                            item.IsVisibilityLocation = Visibility.Visible;
                        }
                        else
                        {
                            //这个地方再做一次特定位置的代码替换，为了解决投标文件的校验。
                            item.WordFieldName = Environment.GetLocationFieldCode(item.WordFieldName);
                            // WordFieldName has already been replaced by its mapped code, even
                            // when the mapping gives an empty value. The row is visible only if
                            // that mapped code is a known field name.
                            if (!string.IsNullOrEmpty(item.WordFieldName))
                            {
                                if (builderFiledNames.Contains(item.WordFieldName))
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
                // Any exception becomes a single failed row, and isPass is false.
                LogHelper.WriteLog("BidVerViewModel.GetCheckAndVerifyFileInfoInfoList Exception" + ex);
                isPass = false;
                ThreadSafeObservableCollection<CheckAndVerifyFileInfo> tmp = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                // The inner exception's message is shown when there is one, since it is usually
                // the more specific message.
                tmp.Add(new CheckAndVerifyFileInfo { Idx = "1", CheckContent = "出现异常", CheckResult = "未通过", ErrorInfo = ex.InnerException != null ? ex.InnerException.Message : ex.Message, IsVisibilityLocation = Visibility.Hidden });
                return tmp;
            }
        }


        /// <param name="isShowMsg">是否显示信息框，不输入参数时默认为true</param>
        /// <param name="genInfo">输入附件生成信息，用于添加到Main.ebid</param> 
        public override void GenerateFileBegin(bool isShowMsg, ref string genInfo)
        {
            // Without a GenerateViewModel nothing is generated, and genInfo is left unchanged.
            var currentSavePath = ViewModelExtensions.GetVM<GenerateViewModel>(false);
            if (currentSavePath != null)
            {
                // SavePath is captured at entry. During a check it is the temporary Checkfile.ebid
                // path.
                var savePath = currentSavePath.SavePath;
                //暂存目录
                string tmpPath = string.Empty, zip2007FilePath = string.Empty, zip2010FilePath = string.Empty;
                // All staging for this project sits under "bidding\<ProjectID>" in the application
                // folder.
                string LogPath = AppDomain.CurrentDomain.BaseDirectory + "bidding\\" + currentSavePath.CurrentProjectInfo.ProjectID;
                // The Main.ebid the check generates in the project folder is required. Without it, generation
                // stops before anything is deleted or created.
                if (!File.Exists(currentSavePath.CurrentProjectInfo.BaseDir + "Main.ebid"))
                {
                    tmpPath = "【投标文件生成出错】：请打开最新程序生成投标。";
                    if (isShowMsg)
                    {
                        currentSavePath.MessageBoxService.Error(tmpPath);
                    }
                    return;
                }
                //获取打包目录
                var zipFilePath = @"Packag\bidprogram";
                // The staging root is deleted and recreated so files from an earlier run are never
                // packed again.
                var zipFilePath1 = LogPath + "\\" + zipFilePath;
                //删除之前的压缩文件
                if (Directory.Exists(zipFilePath1))
                {
                    Directory.Delete(zipFilePath1, true);
                }
                Directory.CreateDirectory(zipFilePath1);
                //创建压缩文件夹
                var zipfileName = zipFilePath1 + @"\BusinessUnit";
                //删除之前的压缩文件
                if (Directory.Exists(zipfileName))
                {
                    Directory.Delete(zipfileName, true);
                }
                // BusinessUnit receives the files from ZipBidderFileListHast; EbidAttachment below
                // receives the attachments.
                Directory.CreateDirectory(zipfileName);
                //创建压缩文件夹
                var zipfileName1 = zipFilePath1 + @"\EbidAttachment";
                //删除之前的压缩文件
                if (Directory.Exists(zipfileName1))
                {
                    Directory.Delete(zipfileName1, true);
                }
                Directory.CreateDirectory(zipfileName1);
                //对单文件进行操作
                var lists = currentSavePath.CurrentProjectInfo.AttachmentFileInfoList.ToList();
                var attachmentDirPath = currentSavePath.CurrentProjectInfo.AttachmentDir;
                foreach (var item in lists)
                {
                    // AttachmentDir and RelativePath are joined by plain concatenation.
                    var copyPath = attachmentDirPath + item.RelativePath;
                    if (!File.Exists(copyPath))
                    {
                        if (isShowMsg)
                        {
                            currentSavePath.MessageBoxService.Warning("【附件生成提示】：投标文件《" + item.FileName + "》有误，请重新检查并添加。");
                        }
                        // Generation stops at the first missing attachment. The staging folders
                        // stay in place and genInfo is not touched.
                        return;
                    }
                    // An attachment named "报价" with format "pdf" is staged as "报价(附件).pdf".
                    // Overwriting means two attachments with the same name and format leave only
                    // the last one.
                    File.Copy(copyPath, zipfileName1 + @"\" + item.FileName + "(附件)" + "." + item.FileFormat, true);
                }
                //复制文件
                var projectCode = currentSavePath.CurrentProjectInfo.ProjectCode;
                foreach (var item in ZipBidderFileListHast)
                {
                    // With project code "P1", Main.ebid is staged as "P1_Main.ebid".
                    File.Copy(currentSavePath.CurrentProjectInfo.BaseDir + item.Key, zipfileName + @"\" + projectCode + item.Value, true);
                    if (item.Key == "Main.ebid")
                    {
                        //获取投标人文件
                        var bidderFileName = zipfileName + @"\" + projectCode + item.Value;
                        // The MD5 is taken from the staged copy. XElement.Load requires that copy
                        // to be XML. genInfo is replaced here rather than appended to, using the
                        // attributes in the order shown.
                        var md5 = FileEncryptTool.GetMD5(bidderFileName);
                        XElement configInfo = XElement.Load(bidderFileName);
                        genInfo = string.Format("<MD5>{0}</MD5><BidderName>{1}</BidderName><TenderName>{2}</TenderName><BidderCode>{3}</BidderCode><BidderUnit>{4}</BidderUnit>",
                            md5, XmlHelper.GetXmlAttributeValue(configInfo, "投标文件编号"), XmlHelper.GetXmlAttributeValue(configInfo, "投标人名称"),
                            XmlHelper.GetXmlAttributeValue(configInfo, "投标人编码"), XmlHelper.GetXmlAttributeValue(configInfo, "投标人单位负责人"));
                    }
                }
                var zipPath = LogPath + @"\Ebid";
                if (!Directory.Exists(zipPath))
                {
                    Directory.CreateDirectory(zipPath);
                }
                // SavePath must contain a '.'; otherwise LastIndexOf returns -1 and Substring
                // throws before the try block.
                var lastIndexOf = savePath.LastIndexOf('.');
                // The intermediate zip is named by the current time to the second plus SavePath's
                // extension, for example a 14-digit stamp followed by ".ebid".
                zipPath = zipPath + @"\" + DateTime.Now.ToString("yyyyMMddHHmmss") + savePath.Substring(lastIndexOf);
                try
                {
                    //压缩
                    ZipHelper.ZipFiles(zipFilePath1, zipPath,false, true);
                    // The zip is built inside the project folder first and only then copied over
                    // SavePath, replacing any existing file.
                    File.Copy(zipPath, savePath, true);//加早强盾上传提示权限不够
                    //删除文件
                    File.Delete(zipPath);
                    Directory.Delete(zipFilePath1, true);
                    // Removes the staging root and the Ebid folder, so nothing of this run is left
                    // under LogPath.
                    Directory.Delete(LogPath + @"\Ebid", true);
                    //sha1加密
                    var sha1 = Ciac.EbidFile.Helper.FileHelper.SHA1File(currentSavePath.SavePath);
                    genInfo = genInfo + string.Format("<SHA1>{0}</SHA1><MAC>{1}</MAC><DISK>{2}</DISK>",
                        sha1, string.Join(";", HardwareHelper.GetAllMacInfo()), string.Join(";", HardwareHelper.GetAllDiskDriveInfo()));
                }
                catch (Exception ex)
                {
                    // A failure while zipping, copying, deleting or hashing ends here. genInfo may
                    // still hold the MD5 fragment without the SHA1 part.
                    if (isShowMsg)
                    {
                        currentSavePath.MessageBoxService.Error("【投标文件生成出错】：" + ex.Message);
                    }
                    return;
                }
                // The success message appears only after every step above has completed.
                if (isShowMsg)
                {
                    currentSavePath.MessageBoxService.Info("【生成成功】：生成文件成功。");
                }
            }
        }
    }
}
