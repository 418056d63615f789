/*
 * Checks a bidder project against its bid template and, if no finding failed, test-builds the bid
 * package and checks the bid document against it. GetCheckAndVerifyFileInfoInfoList first makes
 * sure the template is unzipped, then generates the config files and collects the findings. It
 * then calls GenerateFileBegin with messages off, while the shared GenerateViewModel's SavePath
 * points at a throwaway temp file. GenerateFileBegin takes its paths from that view model's
 * CurrentProjectInfo, not from the caller's argument. It stages the files listed in
 * ZipBidderFileListHast plus the attachments, zips them to SavePath and builds the genInfo text.
 */
using Caliburn.Micro;
using Ciac.EbidFile;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.Welvovio;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Xml.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Welvovio.VmBuss
{
    public class CheckAndVerifyFileBuss_Welvovio : CheckVmBussBase
    {
        /// <summary>
        /// Maps each source path, relative to BaseDir, to a suffix. In the staging folder the file
        /// is saved as ProjectCode plus that suffix, so with ProjectCode "P01" the bidder info file
        /// is staged as "P01A13_3BidderInfo.xml".
        /// </summary>
        public Dictionary<string, string> ZipBidderFileListHast;

        public CheckAndVerifyFileBuss_Welvovio(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            ZipBidderFileListHast = new Dictionary<string, string>();
            ZipBidderFileListHast.Add("投标方信息配置文件.xml", "A13_3BidderInfo.xml");
            ZipBidderFileListHast.Add(@"Attachment\A13_2投标人标识码及特征参数.xlsx", "BATJSON_投标人标识码及特征参数.xlsx");
        }

        public override ThreadSafeObservableCollection<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoInfoList(BidderFileInfo CurrentProjectInfo, out bool isPass, bool isCheckBuildFile = true)
        {
            try
            {

                string attr_Version = XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "Attr_Version");
                // The template folder name joins TemplateFileName and the version attribute, so a
                // change of version points at a different unzipped copy.
                string unZipDir = AppDomain.CurrentDomain.BaseDirectory + "\\BidTemplate\\" + CurrentProjectInfo.TemplateFileName + attr_Version + "\\";
                if (!System.IO.Directory.Exists(unZipDir))
                {
                    // Unzips the template only when its folder is missing and uses the folder path
                    // that the unzip call returns.
                    unZipDir = StaticObj.MainBuss.UnZipBidTemplateFile(CurrentProjectInfo, attr_Version);
                }
                string baseDir = CurrentProjectInfo.BaseDir;
                // Overwrites the bidder info config in BaseDir with the template's copy, so
                // generation below always starts from the template file.
                System.IO.File.Copy(unZipDir + ZipBidderFileListHast["投标方信息配置文件.xml"], baseDir + "投标方信息配置文件.xml", true);
                // Keeps the flag as it was on entry; it is written back after the checks on a
                // normal return.
                bool isNeedUpdateWord = CurrentProjectInfo.IsNeedUpdateWord;
                string generateError = null;
                if (!CheckAndVerifyFileManager.GetGenerateFile(ref generateError, CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, baseDir + "投标方信息配置文件.xml", CurrentProjectInfo.XElementConfig, CurrentProjectInfo.ValidateList, CurrentProjectInfo.TableValidateList, null, null, unZipDir))
                {
                    // On a generation failure the method returns null with isPass false, not an
                    // empty collection, so callers must handle null.
                    base.MessageBoxService.Warning("生成该模板下对应的配置文件失败！错误信息：" + generateError);
                    isPass = false;
                    return null;
                }
                isPass = true;
                CurrentProjectInfo.GetHideOrDiabledTableIds();
                List<CheckAndVerifyFileInfo> original_CheckAndVerifyFileInfoList = CheckAndVerifyFileManager.GetCheckAndVerifyFileInfo(CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, CurrentProjectInfo.ValidateList, null);
                ThreadSafeObservableCollection<CheckAndVerifyFileInfo> checkAndVerifyFileInfoList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                // Starts true and only drops to false if any template finding is "失败" (what the
                // Welvovio check service writes for a failure), so an empty findings list passes.
                isPass &= original_CheckAndVerifyFileInfoList.All(x => x.CheckResult != "失败");
                checkAndVerifyFileInfoList.AddRange(original_CheckAndVerifyFileInfoList);

                string BidderFileExcelPath = CurrentProjectInfo.AttachmentDir + "A13_2投标人标识码及特征参数.xlsx";
                bool hasExcelFile = System.IO.File.Exists(BidderFileExcelPath);
                if (isCheckBuildFile)
                {
                    // The test build runs only when no finding failed, so a failed template check
                    // never produces a package.
                    if (!checkAndVerifyFileInfoList.Any(x => x.CheckResult == "失败"))
                    {
                        string dicTempPath = CurrentProjectInfo.BaseDir + "字典.xls";
                        System.IO.File.Copy(CurrentProjectInfo.BaseDir + "标准化命名.xls", dicTempPath, true);
                        GenerateViewModel gVM = ViewModelExtensions.GetVM<GenerateViewModel>();
                        // Keeps the user's SavePath so the finally block can restore it after the
                        // test build.
                        var x = gVM.SavePath;
                        // A unique temp path, so the test package never overwrites a real save
                        // target.
                        gVM.SavePath = System.IO.Path.GetTempPath() + Guid.NewGuid().ToString() + ".zip.exe";
                        string errInfo = "";
                        try
                        {
                        GenerateFileBegin(false, ref errInfo);
                        // If the bid-making folder does not exist, GetFiles throws and the outer
                        // catch turns that into the single error row. If the folder holds no .ebid
                        // file, the document check is skipped and isPass stays true.
                        string BidDocumentFile = System.IO.Directory.GetFiles(CurrentProjectInfo.BaseDir + "\\标书制作\\", "*.ebid").FirstOrDefault();
                        if (!string.IsNullOrEmpty(BidDocumentFile))
                        {
                            CheckEbidFile CheckEbidFile = new CheckEbidFile();
                            // The checker reads the package just written to the temp SavePath and
                            // unpacks into its own fresh temp directory.
                            CheckEbidFile.Initialize(gVM.SavePath, 6, System.IO.Path.GetTempPath() + Guid.NewGuid().ToString());
                            CheckEbidFile.FileUnPack(BidDocumentFile);
                            // A non-empty ErrMsg after unpacking counts as failure and is added to
                            // the list as rows tied to the bidder info table.
                            if (!string.IsNullOrEmpty(CheckEbidFile.ErrMsg))
                            {
                                GenEbidFileErrorInfo(CurrentProjectInfo, checkAndVerifyFileInfoList, CheckEbidFile.ErrMsg, new string[] { "A13_3投标人信息表*A13_3BidderInfo.xml" });
                                isPass = false;
                            }
                        }
                        }
                        finally
                        {
                        // The temporary package is deleted and the caller's SavePath restored
                        // whether or not the steps above throw.
                        System.IO.File.Delete(gVM.SavePath);
                        gVM.SavePath = x;
                        System.IO.File.Delete(dicTempPath);
                        }
                    }
                }
                // Only reached on a normal return; the catch path leaves whatever value the steps
                // in between set.
                CurrentProjectInfo.IsNeedUpdateWord = isNeedUpdateWord;
                //获取没有配置方案的位置
                List<string> haveSchemeFieldNameList = CurrentProjectInfo.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.ContainwordFieldName)).SelectMany(x => x.ContainwordFieldName.Split(',')).Distinct().ToList();
                haveSchemeFieldNameList.AddRange(CurrentProjectInfo.WordTemplateConfigList.Select(x => x.BookMark).Distinct());
                foreach (var item in checkAndVerifyFileInfoList)
                {
                    // Rows with no Word field never show a locate control.
                    if (string.IsNullOrEmpty(item.WordFieldName))
                    {
                        item.IsVisibilityLocation = Visibility.Hidden;
                        continue;
                    }
                    if (haveSchemeFieldNameList.Contains(item.WordFieldName))
                    {
                        item.IsVisibilityLocation = Visibility.Visible;
                        continue;
                    }
                    // Unmatched names are mapped through GetLocationFieldCode and the row keeps
                    // the mapped name, even when the result is empty. The locate control is shown
                    // only if the mapped name has a scheme.
                    item.WordFieldName = Env_Welvovio.GetLocationFieldCode(item.WordFieldName);
                    if (!string.IsNullOrEmpty(item.WordFieldName))
                    {
                        if (haveSchemeFieldNameList.Contains(item.WordFieldName))
                        {
                            item.IsVisibilityLocation = Visibility.Visible;
                        }
                        else
                        {
                            item.IsVisibilityLocation = Visibility.Hidden;
                        }
                    }
                    else
                        item.IsVisibilityLocation = Visibility.Hidden;

                }
                return checkAndVerifyFileInfoList;
            }
            catch (Exception ex)
            {
                // Any exception yields a one-row list with isPass false instead of propagating, so
                // callers always get a collection from this path.
                LogHelper.WriteLog("生成投标书时发生异常：" + ex);
                isPass = false;
                var errCheckAndVerifyFileInfoList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                errCheckAndVerifyFileInfoList.Add(new CheckAndVerifyFileInfo { Idx = "88888888", CheckContent = "生成投标书时发现异常否", CheckResult = "未通过", ErrorInfo = ex.Message, IsVisibilityLocation = Visibility.Hidden });
                return errCheckAndVerifyFileInfoList;
            }
        }


        /// <summary>
        /// 控制文件生成的验证
        /// </summary>
        /// <param name="isShowMsg"></param>
        /// <param name="genInfo"></param>
        public override void GenerateFileBegin(bool isShowMsg, ref string genInfo)
        {
            // The paths and the save target come from the shared view model, not from a parameter.
            GenerateViewModel gVM = ViewModelExtensions.GetVM<GenerateViewModel>();
            string checkInfo = "";

            #region 验证生成投标文件的条件
            string baseDir = gVM.CurrentProjectInfo.BaseDir;
            //判断是否存在投标配置文件
            if (!System.IO.File.Exists(baseDir + "\\投标信息\\A11_1_投标项目信息.xml"))
            {
                checkInfo = "没有符合要求的投标文件，请选择包含\\投标信息\\文件夹的包";
                if (isShowMsg)
                    gVM.MessageBoxService.Error(checkInfo);
                return;
            }

            #endregion

            string tempWordFile = "\\投标方文件";
            string tempWordFileDir = baseDir + tempWordFile;
            if (System.IO.Directory.Exists(tempWordFileDir))
            {
                // The staging folder is deleted and recreated so that files from an earlier run
                // never end up in the zip.
                System.IO.Directory.Delete(tempWordFileDir, true);
            }
            System.IO.Directory.CreateDirectory(tempWordFileDir);
            //st为压缩前的目录
            string tempSTFILE = tempWordFileDir + "\\标书文件";
            if (System.IO.Directory.Exists(tempSTFILE))
            {
                System.IO.Directory.Delete(tempSTFILE, true);
            }
            System.IO.Directory.CreateDirectory(tempSTFILE);

            // Attachments are staged in their own subfolder next to the bid files.
            string tempATFILE = tempWordFileDir + "\\附件";
            if (System.IO.Directory.Exists(tempATFILE))
            {
                System.IO.Directory.Delete(tempATFILE, true);
            }
            System.IO.Directory.CreateDirectory(tempATFILE);

            var ProjectCode = gVM.CurrentProjectInfo.ProjectCode;

            foreach (var fileDic in ZipBidderFileListHast)
            {
                //存放配置文件
                System.IO.File.Copy(baseDir + fileDic.Key, tempSTFILE + "\\" + ProjectCode + fileDic.Value, true);
                //获取投标方信息文件，获取标识码
                if (fileDic.Key == "投标方信息配置文件.xml")
                {
                    string valuePath = tempSTFILE + "\\" + ProjectCode + fileDic.Value;
                    // The MD5 of the staged bidder info file becomes the bidder identifier in
                    // genInfo. This assignment replaces any incoming text; the hash details are
                    // appended later.
                    string md5 = FileEncryptTool.GetMD5(valuePath);
                    XElement valueXElement = XElement.Load(valuePath);
                    genInfo = string.Format("投标者标识:{0}\r\n投标者代码:{1}\r\n投标者企业名称:{2}\r\n投标者实际控制人:{3}\r\n实际控制关系(文本描述):{4}", md5, XmlHelper.GetXmlAttributeValue(valueXElement, "Attr_BiderOrganizationCode"),
                                               XmlHelper.GetXmlAttributeValue(valueXElement, "Attr_BidderName"), XmlHelper.GetXmlAttributeValue(valueXElement, "Attr_Actual_Controller"),
                                               XmlHelper.GetXmlAttributeValue(valueXElement, "Attr_Actual_Control_Relation"));
                }
            }

            //复制附件信息
            var attachFileInfoList = gVM.CurrentProjectInfo.AttachmentFileInfoList.ToList();
            string attachmentDir = gVM.CurrentProjectInfo.AttachmentDir;
            foreach (var attachFileInfo in attachFileInfoList)
            {
                string sourcePath = attachmentDir + attachFileInfo.RelativePath;
                // Attachments whose source file is missing are skipped without any message. Two
                // attachments with the same name and format overwrite each other, and the later
                // one wins.
                if (System.IO.File.Exists(sourcePath))
                {
                    System.IO.File.Copy(sourcePath, tempATFILE + "\\" + attachFileInfo.FileName + "." + attachFileInfo.FileFormat, true);
                }
            }
            string autoPackageToolFilePath = baseDir + "\\AutoPackageToolFile";
            if (!System.IO.Directory.Exists(autoPackageToolFilePath))
            {
                System.IO.Directory.CreateDirectory(autoPackageToolFilePath);
            }
            //不要直接生成到加密的目录下，会导致载入的文件过大。
            int Attr_BidInvitationCode_index = gVM.SavePath.LastIndexOf('.');
            // The work file name follows the yyyyMMdd_HH_mm pattern plus SavePath's text from its
            // last dot, so a SavePath ending ".zip.exe" gives a name ending ".exe".
            autoPackageToolFilePath = autoPackageToolFilePath + "\\" + System.DateTime.Now.ToString("yyyyMMdd_HH_mm") + gVM.SavePath.Substring(Attr_BidInvitationCode_index);
            try
            {
                //生成压缩包
                ZipHelper.ZipFiles(tempWordFileDir, autoPackageToolFilePath, false, true);
                System.IO.File.Copy(autoPackageToolFilePath, gVM.SavePath, true);
                System.IO.File.Delete(autoPackageToolFilePath);
                System.IO.Directory.Delete(tempWordFileDir, true);
                // Removes the whole work folder and the staging folder, so nothing from this build
                // stays under BaseDir.
                System.IO.Directory.Delete(baseDir + "\\AutoPackageToolFile", true);
                //生成完文件后将SHA1写入生成信息
                var fileZipMD5 = Ciac.EbidFile.Helper.FileHelper.SHA1File(gVM.SavePath);
                genInfo = genInfo + string.Format("\r\n标书文件生成时间： {0}\r\n{1}\r\n{2}", fileZipMD5, string.Join(",", HardwareHelper.GetAllMacInfo()), string.Join(",", HardwareHelper.GetAllDiskDriveInfo()));
            }
            catch (Exception ex)
            {
                // Errors are logged but not rethrown, so a caller that passes false, as the check
                // path does, gets no signal and genInfo holds only the bidder details.
                if (isShowMsg)
                    gVM.MessageBoxService.Error("生成文件时发生异常，请联系平台客户！异常信息：" + ex.Message);
                LogHelper.WriteLog(ex.StackTrace);
                return;
            }
            // The success message only appears on interactive runs; the check path stays silent.
            if (isShowMsg)
                gVM.MessageBoxService.Info("生成投标文件成功！");
        }
    }
}
