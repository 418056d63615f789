/*
 * Runs the pre-submission check of a bid project and, when no result is "不合格", builds the bid
 * archive in a throwaway location to test whether an attached 7z package unpacks.
 * GetCheckAndVerifyFileInfoInfoList copies the template attribute file into the project folder and
 * has CheckAndVerifyFileManager generate and check the file. It then appends its own rows for the
 * invitation code and insured-party checks. Next it calls GenerateFileBegin, which reads the
 * shared GenerateViewModel's CurrentProjectInfo and SavePath, so SavePath is pointed at a temp
 * path and restored afterwards. Last, each row's locate button is shown only when its field
 * resolves to a known template field or bookmark.
 */
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.RalvaDexNormal;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using System.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using FileVerification.WPF.ViewModelBase;
using Caliburn.Micro;
using Ciac.EbidFile;
using FileVerification.WPF.ViewModelBase.Common;
using System.Windows;

namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDexNormal.VmBuss
{
    /// <summary>
    /// Check business for the RalvaDexNormal area. It adds its own cross-table checks and archive
    /// packing on top of CheckVmBussBase.
    /// </summary>
    public class CheckAndVerifyFileBuss_RalvaDexNormal : CheckVmBussBase
    {
        /// <summary>
        /// Zip压缩包内，投标人上传的文件集合
        /// Key为压缩包内文件名或目录
        /// Value为投标人上传文件名或目录
        /// </summary>
        public Dictionary<String, String> ZipBidderFileListHast;
        public CheckAndVerifyFileBuss_RalvaDexNormal(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            // Each key is a file name in the project base directory and each value is the suffix
            // of its copy in the upload folder. GenerateFileBegin copies every pair, so both
            // source files must exist by then.
            ZipBidderFileListHast = new Dictionary<String, String>();
            ZipBidderFileListHast.Add(EbidConsts.BID_ATTR_FILE_NAME, Business_RalvaDexNormalEbid.EBID_ATTR_BIDFILE_NAME);
            ZipBidderFileListHast.Add(EbidConsts.SIGN_ATTR_FILE_NAME, Business_RalvaDexNormalEbid.EBID_SIGN_DETAIL_NAME);
        }

        /// <summary>
        /// isPass is false when generation fails, when a "不合格" row exists, when the 7z package
        /// reports an error, or on any exception. Generation failure returns null rather than a
        /// list, so callers must handle null.
        /// </summary>
        public override ThreadSafeObservableCollection<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoInfoList(BidderFileInfo CurrentProjectInfo, out bool isPass, bool isCheckBuildFile = true)
        {
            try
            {
                string fileFormatVersion = XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "FileFormatVersion");
                // Template cache path is BaseDirectory + temp folder + template name + format
                // version + "\\". For example, template "T" with version "2" yields "...T2\". The
                // template is unzipped only when that folder is missing; otherwise it is reused.
                string templateTempPath = AppDomain.CurrentDomain.BaseDirectory + EbidConsts.UN_ZIP_TEMP_FOLDER_NAME + CurrentProjectInfo.TemplateFileName + fileFormatVersion + "\\";
                if (!Directory.Exists(templateTempPath))
                {
                    //解压文件到临时目录
                    templateTempPath = StaticObj.MainBuss.UnZipBidTemplateFile(CurrentProjectInfo, fileFormatVersion);
                }
                string bidderTempFolder = CurrentProjectInfo.BaseDir;
                // Overwrites the project's attribute file with the template copy, so generation
                // always starts from the template version.
                File.Copy(templateTempPath + EbidConsts.BID_ATTR_FILE_NAME, bidderTempFolder + EbidConsts.BID_ATTR_FILE_NAME, true);
                string mergeWordName = null;
                // Saved here and written back near the end, so the caller's flag is what remains
                // after the check.
                bool isNeedUpdateWord = CurrentProjectInfo.IsNeedUpdateWord;
                // mergeWordName is passed by ref. On failure it carries the error text shown in
                // the warning below.
                isPass = CheckAndVerifyFileManager.GetGenerateFile(
                    ref mergeWordName,
                                    CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, (bidderTempFolder + EbidConsts.BID_ATTR_FILE_NAME), CurrentProjectInfo.XElementConfig,
                    CurrentProjectInfo.ValidateList, CurrentProjectInfo.TableValidateList, null, null, templateTempPath);
                if (!isPass)
                {
                    MessageBoxService.Warning("生成文件失败！请联系管理员！错误信息：" + mergeWordName);
                    isPass = false;
                    return null;
                }

                isPass = true;

                //获取隐藏或禁用的表Id
                CurrentProjectInfo.GetHideOrDiabledTableIds();

                // The manager's rows form the start of the result. The extra rows below number
                // themselves after these.
                var checkAndVerifyFileInfoList = CheckAndVerifyFileManager.GetCheckAndVerifyFileInfo(CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, CurrentProjectInfo.ValidateList);
                var result = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                // Only results marked "不合格" (the RalvaDexNormal check service's failure text)
                // clear isPass. The "失败" rows added below for the
                // invitation code and insurance checks do not change it.
                isPass = isPass && checkAndVerifyFileInfoList.All(x => x.CheckResult != "不合格");
                result.AddRange(checkAndVerifyFileInfoList);
                var attFilePath = CurrentProjectInfo.AttachmentDir + Business_RalvaDexNormalEbid.EBID_ATT_FILE;
                bool attIsExist = File.Exists(attFilePath);
                //判断邀请码匹配
                var fileFormatVersion1 = XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "FileFormatVersion");
                //判断发布版本
                if (FormatHelper.SortIdxCompare(XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "FileFormatVersion"), EbidConsts.EBID_V_2020_7_17, true))
                {
                    // The invitation code cross-check runs only when SortIdxCompare of the config
                    // FileFormatVersion against EBID_V_2020_7_17 returns true, and only if the
                    // project info has the code-list field.
                    if (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == Business_RalvaDexNormalEbid.PROJECT_INF_EXC_SIGN_CODE_LIST))
                    {
                        string yxmmzt = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == Business_RalvaDexNormalEbid.PROJECT_INF_EXC_SIGN_CODE_LIST).Select(x => x.Value).FirstOrDefault();
                        // iszj is true when the declaration table has a "邀请码" cell holding "无邀请码".
                        // Exactly one side may carry a code: both-have-code and both-lack-code
                        // each add a "失败" row.
                        bool iszj = CurrentProjectInfo.ProjectTableList.Any(x => x.Id == TableVersionConstRalvaDexNormal.投标人声明部分_一_投标人声明.Id && x.TabRows != null && x.TabRows.Any(y => y.TabRows.Any(z => z.Value.Name == "邀请码" && z.Value.Value == "无邀请码")));
                        if (!iszj && yxmmzt != "无邀请码")
                        {
                            // At most one of the two rows is added, so Idx = manager row count + 1
                            // cannot collide with another invitation row.
                            result.Add(new CheckAndVerifyFileInfo() { CheckContent = "检查项目经理是否填写邀请码", WordFieldName = Business_RalvaDexNormalEbid.PROJECT_INF_EXC_SIGN_CODE_LIST, CheckResult = "失败", ErrorInfo = "投标人已在《投标人声明》表中填写了邀请码，专家函中不允许填写邀请码", Idx = (checkAndVerifyFileInfoList.Count + 1).ToString(), IsVisibilityLocation = System.Windows.Visibility.Visible });
                        }
                        else if (iszj && yxmmzt == "无邀请码")
                        {
                            result.Add(new CheckAndVerifyFileInfo() { CheckContent = "检查项目经理是否填写邀请码", WordFieldName = Business_RalvaDexNormalEbid.PROJECT_INF_EXC_SIGN_CODE_LIST, CheckResult = "失败", ErrorInfo = "投标人未在《投标人声明》表中填写了邀请码，专家函中必须填写邀请码", Idx = (checkAndVerifyFileInfoList.Count + 1).ToString(), IsVisibilityLocation = System.Windows.Visibility.Visible });
                        }
                    }
                }
                //判断是否存在

                var sbbj = CurrentProjectInfo.ProjectTableList.FirstOrDefault(x => x.Name == "投保人部分");
                // Insured-party checks run only if a table named "投保人部分" exists. Each compares the
                // "名称" cell of a row, picked by its "项目" cell, with a project info value.
                if (sbbj != null)
                {
                    var gqInfo = CurrentProjectInfo.ProjectInfoList.Where(x => x.Name == "标段（标包）名称").FirstOrDefault();
                    ProjectSpecializedRowInfo projectSpecializedRowInfo = sbbj.TabRows.FirstOrDefault(x => x.TabRows.Any(y => y.Value.Name == "项目" && y.Value.Value == "标段（标包）名称"));
                    // Matching is by containment, not equality, and a null cell counts as empty. A
                    // cell "Project X Lot A" passes for the value "Lot A".
                    if (gqInfo != null && projectSpecializedRowInfo != null && projectSpecializedRowInfo.TabRows.Any(x => x.Value.Name == "名称" && !((x.Value.Value ?? "").Contains(gqInfo.Value))))
                    {
                        // Idx uses result.Count + 1, so numbering continues after every row
                        // already added, invitation rows included.
                        result.Add(new CheckAndVerifyFileInfo() { Idx = (result.Count + 1).ToString(), CheckContent = "投保人部分", CheckResult = "失败", ErrorInfo = "编制投标文件与投标人工程电子交易系统提取的标段（标包）名称不一致", IsVisibilityLocation = Visibility.Visible, WordFieldName = gqInfo.WordFieldName });
                    }
                    // This lookup matches on WordFieldName, while the name check above matches on
                    // Name.
                    var qxzrqInfo = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == "投保日期").FirstOrDefault();
                    projectSpecializedRowInfo = sbbj.TabRows.FirstOrDefault(x => x.TabRows.Any(y => y.Value.Name == "项目" && y.Value.Value == "投保截止日期"));
                    if (qxzrqInfo != null && projectSpecializedRowInfo != null && projectSpecializedRowInfo.TabRows.Any(x => x.Value.Name == "名称" && !((x.Value.Value ?? "").Contains(qxzrqInfo.Value))))
                    {
                        result.Add(new CheckAndVerifyFileInfo() { Idx = (result.Count + 1).ToString(), CheckContent = "投保人部分", CheckResult = "失败", ErrorInfo = "编制投标文件系统与投标人工程电子交易系统提取的投保时间的截止日期不一致", IsVisibilityLocation = Visibility.Visible, WordFieldName = qxzrqInfo.WordFieldName });
                    }
                }


                // The archive is built only for a full check and only when no "不合格" result exists.
                // "失败" rows do not block it.
                if (isCheckBuildFile)
                {
                    //如果是检查，并且没有任何检查错误则生成文件
                    if (!result.Any(x => x.CheckResult == "不合格"))
                    {

                        //保存到临时目录
                        GenerateViewModel generateViewModel = ViewModelExtensions.GetVM<GenerateViewModel>(false);
                        // SavePath is shared view-model state that GenerateFileBegin writes to. It
                        // is redirected to a fresh GUID folder so the test archive never lands at
                        // the user's chosen path. The folder is created first because the archive
                        // is copied into it.
                        string old_path = generateViewModel.SavePath;
                        generateViewModel.SavePath = Path.GetTempPath() + Guid.NewGuid().ToString() + @"\生成的电子标书.zip";
                        Directory.CreateDirectory(Path.GetDirectoryName(generateViewModel.SavePath));
                        try
                        {
                        string error_message = "";
                        // With isShowMsg false, no message boxes appear. If the attribute file is
                        // missing, GenerateFileBegin returns without writing any archive.
                        GenerateFileBegin(false, ref error_message);

                        //获取压缩包
                        string zsy_zip_path = Directory.GetFiles(CurrentProjectInfo.BaseDir + "\\" + EbidConsts.UPLOAD_BIDDER_FILE_FOLDER_NAME, "*" + RalvaDexNormalFileConsts.AFFIX_TASKS7_EBD_7Z_NAME).FirstOrDefault();
                        // The unpack test runs only when the base directory's upload folder holds
                        // a file ending with AFFIX_TASKS7_EBD_7Z_NAME.
                        if (!String.IsNullOrEmpty(zsy_zip_path))
                        {
                            CheckEbidFile checkEbidFile = new CheckEbidFile();
                            checkEbidFile.Initialize(generateViewModel.SavePath, 4, Path.GetTempPath() + Guid.NewGuid().ToString());
                            checkEbidFile.FileUnPack(zsy_zip_path);
                            // A non-empty ErrMsg after FileUnPack means the package failed.
                            // GenEbidFileErrorInfo then adds its rows to result, and the check
                            // fails.
                            if (!String.IsNullOrEmpty(checkEbidFile.ErrMsg))
                            {
                                this.GenEbidFileErrorInfo(CurrentProjectInfo, result, checkEbidFile.ErrMsg, new[] { RalvaDexNormalFileConsts.AFFIX_TASKS7_NAME + RalvaDexNormalFileConsts.AFFIX_TASKS7_EBD_7Z_NAME });
                                isPass = false;
                            }
                        }


                        File.Delete(generateViewModel.SavePath);
                        }
                        finally
                        {
                            // Runs even when packing throws, so the user's save path is always
                            // restored.
                            generateViewModel.SavePath = old_path;
                        }
                    }
                }
                CurrentProjectInfo.IsNeedUpdateWord = isNeedUpdateWord;
                //处理WordField定位不到情况
                var wordField_templates = CurrentProjectInfo.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.ContainwordFieldName)).SelectMany(x => { return x.ContainwordFieldName.Split(','); }).Distinct().ToList();
                wordField_templates.AddRange(CurrentProjectInfo.WordTemplateConfigList.Select(x => x.BookMark).Distinct());
                foreach (var item in result)
                {
                    // Rows without a field name, such as the insured-party rows when their info
                    // has none, get no locate button.
                    if (string.IsNullOrEmpty(item.WordFieldName))
                    {
                        item.IsVisibilityLocation = Visibility.Hidden;
                    }
                    else if (wordField_templates.Contains(item.WordFieldName))
                    {
                        item.IsVisibilityLocation = Visibility.Visible;
                    }
                    else
                    {
                        // A field not found directly is mapped through Env_RalvaDexNormal, and
                        // WordFieldName is replaced by the mapped code. Rows whose mapped code is
                        // empty or still unknown lose the locate button.
                        item.WordFieldName = Env_RalvaDexNormal.GetLocationFieldCode(item.WordFieldName);
                        if (!string.IsNullOrEmpty(item.WordFieldName))
                        {
                            if (wordField_templates.Contains(item.WordFieldName))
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

                return result;
            }
            catch (Exception ex)
            {
                // Any exception in the check ends up here. It is logged and turned into a single
                // row with Idx "0", preferring the inner exception's message.
                LogHelper.WriteLog("验签发生异常" + ex);
                isPass = false;
                ThreadSafeObservableCollection<CheckAndVerifyFileInfo> result = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                result.Add(new CheckAndVerifyFileInfo() { Idx = "0", CheckContent = "验签程序", CheckResult = "错误", ErrorInfo = ex.InnerException != null ? ex.InnerException.Message : ex.Message, IsVisibilityLocation = Visibility.Hidden });
                return result;
            }

        }


        /// <summary>
        /// Builds the bid archive for the project held by GenerateViewModel, not for a passed-in
        /// project, and writes it to that view model's SavePath. On success genInfo holds MD5,
        /// version, SHA1 and hardware details.
        /// </summary>
        public override void GenerateFileBegin(bool isShowMsg, ref string genInfo)
        {
            GenerateViewModel generateViewModel = ViewModelExtensions.GetVM<GenerateViewModel>(false);
            string errorInfo = "";
            string tempPath = generateViewModel.CurrentProjectInfo.BaseDir;
            // Precondition: the attribute file produced by a check must exist. Otherwise nothing
            // is packed and genInfo is left as passed in.
            if (!File.Exists(tempPath + EbidConsts.BID_ATTR_FILE_NAME))
            {
                errorInfo = "文件不存在，请先检查！";
                if (isShowMsg)
                {
                    generateViewModel.MessageBoxService.Error(errorInfo);
                }
                return;
            }
            //创建压缩包
            string zipPath = "bidfile";
            string filePath = tempPath + zipPath;
            // Every staging folder is deleted and recreated, so leftovers from an earlier run
            // never enter the archive.
            if (Directory.Exists(filePath))
            {
                Directory.Delete(filePath, true);
            }
            Directory.CreateDirectory(filePath);
            string bidFilePath = filePath + "\\" + EbidConsts.UPLOAD_BIDDER_FILE_FOLDER_NAME;
            if (Directory.Exists(bidFilePath))
            {
                Directory.Delete(bidFilePath, true);
            }
            Directory.CreateDirectory(bidFilePath);
            string attFilePath = filePath + "\\" + EbidConsts.UPLOAD_SUPPLEMENT_BID_FOLDER_NAME;
            if (Directory.Exists(attFilePath))
            {
                Directory.Delete(attFilePath, true);
            }
            Directory.CreateDirectory(attFilePath);
            string bidderCode = generateViewModel.CurrentProjectInfo.ProjectCode;
            //path of \source\bidderbid\bidattr.xml copy to \bidfile\uploadBidFile
            foreach (var item in ZipBidderFileListHast)
            {
                // The destination name is project code + map value. For example, code "P01" with
                // value "x.xml" gives "P01x.xml".
                File.Copy(tempPath + item.Key, bidFilePath + "\\" + bidderCode + item.Value, true);
                // Only the attribute file adds to genInfo. Its text replaces whatever genInfo
                // held, and the MD5 is of the copied file.
                if (item.Key == EbidConsts.BID_ATTR_FILE_NAME)
                {
                    string xmlStr = bidFilePath + "\\" + bidderCode + item.Value;
                    string md5 = FileVerification.Common.FileEncryptTool.GetMD5(xmlStr);
                    var xmlDoc = XElement.Load(xmlStr);
                    genInfo = string.Format(@"信息明细文件 MD5:{0}
信息明细文件 信息明细文件列表版本号:{1}
信息明细文件 技术框架文件版本号:{2}
信息明细文件 投标文件制作工具版本号:{3}
信息明细文件 投标文件制作工具的发行版本号:{4}
",
md5,
FileVerification.Common.XmlHelper.GetXmlAttributeValue(xmlDoc, "FileFormatVersion"),
FileVerification.Common.XmlHelper.GetXmlAttributeValue(xmlDoc, "FrameworkVersion"),
FileVerification.Common.XmlHelper.GetXmlAttributeValue(xmlDoc, "FileFormatRtVersion"),
FileVerification.Common.XmlHelper.GetXmlAttributeValue(xmlDoc, "ReleaseVersion")
);
                }
            }
            //判断暗标文件夹存在
            string attFilePath1 = filePath + "\\" + EbidConsts.UPLOAD_BLIND_BID_FOLDER_NAME;
            // The blind bid folder is always recreated, so the archive contains it even when it
            // stays empty.
            if (Directory.Exists(attFilePath1))
            {
                Directory.Delete(attFilePath1, true);
            }
            Directory.CreateDirectory(attFilePath1);
            //暗标文件
            string EbdFilePath = attFilePath + "\\" + EbidConsts.UPLOAD_BLIND_Pdf_BID_FOLDER_NAME;
            // This folder sits under the supplement folder. After deletion it is recreated only
            // when SortIdxCompare(EBID_V_2021_3_11, CurrentUpdateVersion) returns true.
            if (Directory.Exists(EbdFilePath))
            {
                Directory.Delete(EbdFilePath, true);
            }
            //判断暗标文件夹存在--手动生成的暗标文件
            if (FormatHelper.SortIdxCompare(EbidConsts.EBID_V_2021_3_11, generateViewModel.CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, true))
            {
                Directory.CreateDirectory(EbdFilePath);
            }
            //copy附件
            var attachmentFileInfoList = generateViewModel.CurrentProjectInfo.AttachmentFileInfoList.ToList();
            //获取投标人目录文件路径
            string bidderFilePath = generateViewModel.CurrentProjectInfo.AttachmentDir;
            // Attachments whose file is not on disk are skipped without notice.
            foreach (var item in attachmentFileInfoList)
            {
                string fileItem = bidderFilePath + item.RelativePath;
                if (File.Exists(fileItem))
                {
                    //如果是附表则按唯一编码命名
                    if (item.FileType == AttachmentType.附件)
                    {
                        // An "附件" ending with TENDER_AFFIXES_EBD goes to the blind bid folder as
                        // code + "销标信息.ebd". Every other "附件" gets the same fixed name in
                        // EbdFilePath, so with overwrite only the last one remains.
                        if (fileItem.ToLower().EndsWith(RalvaDexNormalFileConsts.TENDER_AFFIXES_EBD) && Directory.Exists(attFilePath1))
                        {
                            File.Copy(fileItem, attFilePath1 + "\\" + bidderCode + "销标信息.ebd", true);
                        }
                        else
                        {
                            File.Copy(fileItem, EbdFilePath + "\\" + bidderCode + RalvaDexNormalFileConsts.AFFIX_TASKS7_NAME + RalvaDexNormalFileConsts.AFFIX_TASKS7_EBD_7Z_NAME, true);
                        }
                    }
                    else
                    {
                        // Non-"附件" attachments keep their own name and format in the supplement
                        // folder.
                        File.Copy(fileItem, attFilePath + "\\" + item.FileName + "." + item.FileFormat, true);
                    }
                }
            }

            string designFile = tempPath + EbidConsts.CREATE_FILE_INFO_XML_PATH_NAME;
            if (!Directory.Exists(designFile))
            {
                Directory.CreateDirectory(designFile);
            }

            // The extension is taken from SavePath, so SavePath must contain a dot. With
            // "...\生成的电子标书.zip" the temp archive becomes "<yyyyMMddHHmmss>.zip".
            int _index = generateViewModel.SavePath.LastIndexOf('.');

            designFile = designFile + "\\" + DateTime.Now.ToString("yyyyMMddHHmmss") + generateViewModel.SavePath.Substring(_index);
            try
            {
                // The archive is zipped into the work folder and copied to SavePath. Then the temp
                // zip and both working folders are removed, leaving only SavePath.
                ZipHelper.ZipFiles(tempPath + zipPath, designFile, false, true);
                File.Copy(designFile, generateViewModel.SavePath, true);
                File.Delete(designFile);
                //删除临时目录文件
                Directory.Delete(tempPath + zipPath, true);
                Directory.Delete(tempPath + EbidConsts.CREATE_FILE_INFO_XML_PATH_NAME, true);

                // The SHA1 is taken of the final archive at SavePath. It is appended after the MD5
                // block together with all MAC addresses and disk drives, joined by commas.
                var sha1 = Ciac.EbidFile.Helper.FileHelper.SHA1File(generateViewModel.SavePath);

                genInfo += string.Format(@"投标文件包校验 SHA:{0}
投标文件上传所属计算机的网卡MAC地址:{1}
投标文件上传所属计算机的硬盘信息:{2}", sha1, string.Join(",", HardwareHelper.GetAllMacInfo()), string.Join(",", HardwareHelper.GetAllDiskDriveInfo()));
            }
            catch (Exception ex)
            {
                // On failure only the stack trace is logged, and genInfo keeps just the MD5 block.
                // The success message below is not shown.
                if (isShowMsg)
                {
                    generateViewModel.MessageBoxService.Error("压缩文件失败！" + ex.Message);
                }
                LogHelper.WriteLog(ex.StackTrace);
                return;
            }
            if (isShowMsg)
            {
                generateViewModel.MessageBoxService.Info("文件生成成功！");
            }
        }

    }
}
