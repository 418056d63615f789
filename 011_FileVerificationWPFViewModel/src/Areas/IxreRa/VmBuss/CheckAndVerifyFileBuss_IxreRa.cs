/*
 * Checks a bid project and builds its .ebid output package. The check method copies the
 * opening-sheet XML template into the project's cache folder and generates it. It then collects
 * check rows and, if nothing fails, runs a trial package build to a temporary path and verifies
 * the result with CheckEbidFile. The build method works from the project held by the shared
 * GenerateViewModel, not from a parameter, and reads the XML files from that same cache folder. It
 * assembles an Attachment folder, zips it into the view model's SavePath, and reports MD5/SHA1 and
 * hardware details through the genInfo string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using FileVerification.WPF.ViewModelBase.Buss;
using Caliburn.Micro;
using FileVerification.Model;
using FileVerification.Common;

using Ciac.EbidFile;
using FileVerification.Business.DataManager;
using System.Windows;
using Newtonsoft.Json;
using FileVerification.WPF.ViewModelBase;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.IxreRa;

namespace FileVerification.WPF.ViewModel.Areas.IxreRa.VmBuss
{
    /// <summary>
    /// 检查业务处理层
    /// </summary>
    public class CheckAndVerifyFileBuss_IxreRa : CheckVmBussBase
    {

        /// <summary>
        /// Each key is a file name read from the project cache folder. Each value is the suffix
        /// appended to ProjectCode to name the copy inside Institution; for example, code "P01"
        /// gives "P01开标唱标表.xml".
        /// </summary>
        public Dictionary<string, string> ZipTenderFileListHast;

        public CheckAndVerifyFileBuss_IxreRa(IWindowManager windowManager, Business.Interface.IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
            ZipTenderFileListHast = new Dictionary<string, string>();
            ZipTenderFileListHast.Add("开标唱标表.xml", "开标唱标表.xml");
            ZipTenderFileListHast.Add("定标表.xml", "定标表.xml");
            ZipTenderFileListHast.Add("异常表.xml", "异常表.xml");
        }

        /// <summary>
        /// Returns null with isPass false when the sheet cannot be generated, and one "×" row when
        /// anything throws; otherwise it returns the check rows with their location visibility set.
        /// isPass reflects failing rows and the trial build result.
        /// </summary>
        public override ThreadSafeObservableCollection<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoInfoList(BidderFileInfo CurrentProjectInfo, out bool isPass, bool isCheckBuildFile = true)
        {
            //加载xml原本的投标文件校验列表

            try
            {
                string formId = XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "templateID");
                string sPath = AppDomain.CurrentDomain.BaseDirectory + "ProjectFileTemplate\\" + CurrentProjectInfo.TemplateFileName + formId + "\\";
                // If that folder is missing, the template is unzipped and the folder it is unzipped to
                // is used.
                if (!Directory.Exists(sPath))
                {
                    sPath = ProjectFileManager.Instance.UnZipZbTemplateFile(CurrentProjectInfo, formId) + "\\";
                }

                // The cache folder is per project ID and is the same folder GenerateFileBegin
                // later reads from, so the two methods must agree on this layout.
                string destFilePath = AppDomain.CurrentDomain.BaseDirectory + "ProjectFileCache\\" + CurrentProjectInfo.ProjectID;//工程文件缓存路径
                Directory.CreateDirectory(destFilePath);

                // The template copy is overwritten each run and becomes the target file that
                // GetGenerateFile fills in.
                File.Copy(sPath + "开标唱标表.xml", destFilePath + "\\开标唱标表.xml", true);

                // The flag is captured before generation and the checks, and written back once
                // they finish, so any value set by the calls in between is discarded.
                bool isNeedUpdateWord = CurrentProjectInfo.IsNeedUpdateWord;
                string msg = null;

                //业务逻辑
                bool result = CheckAndVerifyFileManager.GetGenerateFile(ref msg, CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, destFilePath + "\\开标唱标表.xml", CurrentProjectInfo.XElementConfig, CurrentProjectInfo.ValidateList, CurrentProjectInfo.TableValidateList, null, null, sPath);

                if (result == false)
                {
                    MessageBoxService.Warning("系统生成唱标表失败，请联系开发商。原因：" + msg);
                    isPass = false;
                    return null;
                }

                isPass = true;

                CurrentProjectInfo.GetHideOrDiabledTableIds();

                List<CheckAndVerifyFileInfo> datas = CheckAndVerifyFileManager.GetCheckAndVerifyFileInfo(CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, CurrentProjectInfo.ValidateList, null);

                ThreadSafeObservableCollection<CheckAndVerifyFileInfo> resultData = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                // isPass starts true after generation succeeds and drops to false if any row is
                // marked "不通过" (the IxreRa check service's failure text); a construction project's TenderMarking failure removed below still
                // leaves isPass false here.
                isPass = isPass && datas.All(x => x.CheckResult != "不通过");
                resultData.AddRange(datas);

                // Only the first failing TenderMarking row is taken, and only construction
                // projects (PJO_C_PSPJS equal to "施工") drop it from the displayed list.
                CheckAndVerifyFileInfo checkTenderMarking = resultData.FirstOrDefault(x => x.WordFieldName == "TenderMarking" && x.CheckResult == "不通过");
                if (checkTenderMarking != null)
                {
                    bool isConstruction = CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "PJO_C_PSPJS" && x.Value == "施工");
                    if (isConstruction)
                    {
                        resultData.Remove(checkTenderMarking);
                    }
                }
                if (isCheckBuildFile)
                {
                    //增加唱标表的生成
                    if (!resultData.Any(x => x.CheckResult == "不通过"))
                    {

                        GenerateViewModel generateViewModelTemp = ViewModelExtensions.GetVM<GenerateViewModel>(false);
                        string OldSavePath = generateViewModelTemp.SavePath;

                        // A throwaway temp path replaces SavePath so the trial build never
                        // overwrites the user's chosen output; the old value is restored in the
                        // finally block, also when the check throws.
                        generateViewModelTemp.SavePath = Path.GetTempPath() + Guid.NewGuid().ToString() + ".ebid";
                        try
                        {
                        string genData = "";
                        // Runs with messages suppressed, and the returned generation info is not
                        // used; only the produced file matters here.
                        GenerateFileBegin(false, ref genData);

                        CheckEbidFile checkEbidFile = new CheckEbidFile();
                        // A second fresh GUID under the temp folder gives the verifier its own
                        // working path.
                        checkEbidFile.Initialize(generateViewModelTemp.SavePath, 2, Path.GetTempPath() + Guid.NewGuid().ToString());
                        checkEbidFile.FileVerify();
                        // A non-empty ErrMsg is treated as failure: the base helper adds error
                        // rows attributed to the opening sheet, and the result no longer passes.
                        if (!string.IsNullOrEmpty(checkEbidFile.ErrMsg))
                        {
                            GenEbidFileErrorInfo(CurrentProjectInfo, resultData, checkEbidFile.ErrMsg, "开标唱标表.xml");
                            isPass = false;
                        }
                        File.Delete(generateViewModelTemp.SavePath);

                        }
                        finally
                        {
                            generateViewModelTemp.SavePath = OldSavePath;
                        }

                    }
                }
                #region 列表项名称显示兼容性处理
                CurrentProjectInfo.IsNeedUpdateWord = isNeedUpdateWord;
                
                //从配置的Word模板取值列表
                List<string> wordFieldList = CurrentProjectInfo.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.ContainwordFieldName)).SelectMany(x => x.ContainwordFieldName.Split(',')).Distinct().ToList();
                wordFieldList.AddRange(CurrentProjectInfo.WordTemplateConfigList.Select(x => x.BookMark).Distinct());

                foreach (var item in resultData)
                {
                    if (string.IsNullOrEmpty(item.WordFieldName))
                    {
                        item.IsVisibilityLocation = Visibility.Hidden;
                    }
                    else if (wordFieldList.Contains(item.WordFieldName))
                    {
                        item.IsVisibilityLocation = Visibility.Visible;
                    }
                    else
                    {
                        // Names not found directly are mapped through the area's location code
                        // table, and the row's WordFieldName is overwritten with the mapped value.
                        // A null or empty mapping hides the location.
                        item.WordFieldName = Env_IxreRa.GetLocationFieldCode(item.WordFieldName);
                        if (!string.IsNullOrEmpty(item.WordFieldName))
                        {
                            if (wordFieldList.Contains(item.WordFieldName))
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
                #endregion

                return resultData;
            }
            catch (Exception ex)
            {
                // Any failure, including one thrown from the trial build, ends in this single
                // placeholder row, so the caller always gets a non-null list on this path.
                LogHelper.WriteLog("[异常日志]" + ex);
                isPass = false;
                ThreadSafeObservableCollection<CheckAndVerifyFileInfo> resultData = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();

                resultData.Add(new CheckAndVerifyFileInfo()
                {
                    Idx = "检验准备",
                    CheckContent = "获取检查结果异常，无法进行校验。",
                    CheckResult = "×",
                    ErrorInfo = ex.Message,
                    IsVisibilityLocation = Visibility.Hidden
                });

                return resultData;
            }
        }

        /// <summary>
        /// Exceptions thrown before the zip step, such as a missing cache XML during copying, are
        /// not caught here and reach the caller. Only the zip-and-copy stage reports errors through
        /// a message box and the log.
        /// </summary>
        public override void GenerateFileBegin(bool isShowMsg, ref string genInfo)
        {

            GenerateViewModel generateViewModel = ViewModelExtensions.GetVM<GenerateViewModel>(false);
            string msg = "";

            // When the generated sheet is missing, the method returns before touching any folders,
            // leaving genInfo unchanged.
            if (!File.Exists(AppDomain.CurrentDomain.BaseDirectory + "ProjectFileCache\\" + generateViewModel.CurrentProjectInfo.ProjectID + "\\开标唱标表.xml"))
            {
                msg = "系统生成唱标表模板文件丢失，请联系开发商。";
                if (isShowMsg)
                {
                    generateViewModel.MessageBoxService.Error(msg);
                }
                return;
            }


            string tempPath = AppDomain.CurrentDomain.BaseDirectory + "ProjectFileCache\\" + generateViewModel.CurrentProjectInfo.ProjectID;

            // 新增Attachment包
            string zipName = "\\Attachment";
            string tenderPath = tempPath + "\\" + zipName;

            // The Attachment tree is deleted and rebuilt on every call, so files from an earlier
            // build never end up in the new package.
            if (Directory.Exists(tenderPath))
            {
                Directory.Delete(tenderPath, true);
            }

            Directory.CreateDirectory(tenderPath);
            string institutionPath = tenderPath + "\\Institution";
            if (Directory.Exists(institutionPath))
            {
                Directory.Delete(institutionPath, true);
            }

            Directory.CreateDirectory(institutionPath);

            string fileDescriptionPath = tenderPath + "\\FileDescription";
            if (Directory.Exists(fileDescriptionPath))
            {
                Directory.Delete(fileDescriptionPath, true);
            }
            Directory.CreateDirectory(fileDescriptionPath);


            // The Image folder is only removed here; it is recreated later only when a PDF
            // attachment of that type exists, so the package may have no Image folder.
            string imagePath = tenderPath + "\\Image";
            if (Directory.Exists(imagePath))
            {
                Directory.Delete(imagePath, true);
            }

            string pEbidNo = generateViewModel.CurrentProjectInfo.ProjectCode;

            foreach (var item in ZipTenderFileListHast)
            {
                // Every listed file must already be in the cache folder, because File.Copy throws
                // when the source is missing.
                File.Copy(tempPath + "\\" + item.Key, institutionPath + "\\" + pEbidNo + item.Value, true);
                if (item.Key == "开标唱标表.xml")
                {
                    //获取MD5码
                    string fileName = institutionPath + "\\" + pEbidNo + item.Value;
                    string md5 = FileEncryptTool.GetMD5(fileName);
                    XElement blueEle = XElement.Load(fileName);
                    // The first GenInfo element holds the MD5 of the copied opening sheet and four
                    // attributes read from its root element. It replaces any previous genInfo
                    // content.
                    genInfo = string.Format(@"<GenInfo Md5=""{0}"" BidSectionName=""{1}"" TendereeName=""{2}"" InvestmentnNature=""{3}"" BillNumber=""{4}""></GenInfo>", md5, XmlHelper.GetXmlAttributeValue(blueEle, "BidSectionName"), XmlHelper.GetXmlAttributeValue(blueEle, "TendereeName"), XmlHelper.GetXmlAttributeValue(blueEle, "InvestmentnNature"), XmlHelper.GetXmlAttributeValue(blueEle, "BillNumber"));
                }
            }

            string picPath = generateViewModel.CurrentProjectInfo.AttachmentDir;
            // The list is iterated over a ToList snapshot. Attachments whose source file does not
            // exist are skipped without any message.
            foreach (AttachmentFileInfo item in generateViewModel.CurrentProjectInfo.AttachmentFileInfoList.ToList())
            {
                string sourseImagePath = picPath + item.RelativePath;
                if (File.Exists(sourseImagePath))
                {
                    // Attachments of the JianchahetongjiemiPDF type go under Image; all others go
                    // under FileDescription, named FileName.FileFormat.
                    if (item.FileType == AttachmentType.JianchahetongjiemiPDF)
                    {
                        if (!Directory.Exists(imagePath))
                        {
                            Directory.CreateDirectory(imagePath);
                        }
                        File.Copy(sourseImagePath, imagePath + "\\" + item.FileName + "." + item.FileFormat, true);
                    }
                    else
                    {
                        File.Copy(sourseImagePath, fileDescriptionPath + "\\" + item.FileName + "." + item.FileFormat, true);
                    }
                }
            }

            string zipPath = AppDomain.CurrentDomain.BaseDirectory + "ProjectFileCache\\" + generateViewModel.CurrentProjectInfo.ProjectID + "\\Complete";

            if (!Directory.Exists(zipPath))
            {
                Directory.CreateDirectory(zipPath);
            }
            //压缩包加日期后缀
            int index = generateViewModel.SavePath.LastIndexOf('.');
            zipPath = zipPath + "\\" + DateTime.Now.ToString("yyyyMMdd") + generateViewModel.SavePath.Substring(index);



            try
            {
                //Zip压缩文件  
                ZipHelper.ZipFiles(tenderPath, zipPath, false, true);
                // The dated zip is only an intermediate file: it is copied to SavePath, then the
                // zip, the Attachment tree and the Complete folder are removed.
                File.Copy(zipPath, generateViewModel.SavePath, true);
                File.Delete(zipPath);
                Directory.Delete(tenderPath, true);
                Directory.Delete(AppDomain.CurrentDomain.BaseDirectory + "ProjectFileCache\\" + generateViewModel.CurrentProjectInfo.ProjectID + "\\Complete", true);


                // The SHA1 is computed on the final SavePath file, and a second GenInfo element
                // with MAC and disk information is appended. On failure, genInfo keeps only the
                // MD5 element.
                string sha1 = Ciac.EbidFile.Helper.FileHelper.SHA1File(generateViewModel.SavePath);
                genInfo = genInfo + string.Format(@"
<GenInfo SHA1Value=""{0}"" mac=""{1}"" harddisk=""{2}""></GenInfo>
", sha1, string.Join(",", HardwareHelper.GetAllMacInfo()), string.Join(",", HardwareHelper.GetAllDiskDriveInfo()));
            }
            catch (Exception ex)
            {
                if (isShowMsg)
                {
                    generateViewModel.MessageBoxService.Info("文件生成失败！" + ex.Message);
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
