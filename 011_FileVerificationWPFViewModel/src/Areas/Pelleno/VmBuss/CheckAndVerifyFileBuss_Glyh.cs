/*
 * Checks a bidder's tender file against its project template and packs the checked files into an
 * electronic bid archive. GetCheckAndVerifyFileInfoInfoList copies the template's annotation file
 * into a per-project Temp\FileCreator folder as NotationTemplate.xml and runs generation and
 * checking on it. When nothing has failed, it packs a throwaway archive through GenerateFileBegin
 * and verifies it with the CheckEbidFile component. GenerateFileBegin needs that
 * NotationTemplate.xml, so the check must run before packing. Both methods share the
 * GenerateViewModel instance returned by ViewModelExtensions.GetVM and its SavePath.
 */
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.Glyh;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

namespace FileVerification.WPF.ViewModel.Areas.Pelleno.VmBuss
{
    /// <summary>
    /// 核验辅助类
    /// </summary>
    public class CheckAndVerifyFileBuss_Glyh : CheckVmBussBase
    {
        /// <summary>
        /// 需要打包的投标文件清单
        /// </summary>
        public Dictionary<string, string> ZipTenderFileListHast;

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="windowManager">windowsMnanager</param>
        /// <param name="messageBoxService">消息服务</param>
        public CheckAndVerifyFileBuss_Glyh(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            // Each key is a file name in the project's FileCreator folder, and its value is the
            // suffix added to the project code to name the copy inside TenderFileInfo; with
            // project code "P01" the single entry yields "P01投标文件.uptg0".
            ZipTenderFileListHast = new Dictionary<string, string>();
            ZipTenderFileListHast.Add("NotationTemplate.xml", "投标文件.uptg0");
        }

        /// <summary>
        /// GetCheckAndVerifyFileInfoInfoList
        /// </summary>
        /// <param name="CurrentProjectInfo">CurrentProjectInfo</param>
        /// <param name="isPass">isPass</param>
        /// <param name="isCheckBuildFile">isCheckBuildFile</param>
        /// <returns>List</returns>
        public override ThreadSafeObservableCollection<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoInfoList(BidderFileInfo CurrentProjectInfo, out bool isPass, bool isCheckBuildFile = true)
        {
            try
            {
                var bookMarkFileName = XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "BookMarkFileName");
                // With TemplateFileName "T" and bookmark name "B" this is
                // BaseDirectory\Temp\BidderFile\TB\ and ends in a separator, so file names can be
                // appended directly.
                var openFilePath = AppDomain.CurrentDomain.BaseDirectory + @"Temp\BidderFile\" + CurrentProjectInfo.TemplateFileName + bookMarkFileName + "\\";
                if (!Directory.Exists(openFilePath))
                {
                    // If that folder is missing, the template is unzipped and the folder it is unzipped
                    // to is used.
                    openFilePath = ProjectFileManager.Instance.UnZipZbTemplateFile(CurrentProjectInfo, bookMarkFileName) + "\\";
                }

                #region 将模板批注文件复制出来
                // This per-project folder is the one GenerateFileBegin later reads from, so the
                // two methods must agree on BaseDirectory\Temp\FileCreator\ProjectID.
                var saveFileFolder = AppDomain.CurrentDomain.BaseDirectory + @"Temp\FileCreator\" + CurrentProjectInfo.ProjectID;
                Directory.CreateDirectory(saveFileFolder);
                // The template's SignedTenderFile.bds is copied under the name
                // NotationTemplate.xml and replaces any copy from an earlier run; that path is
                // then handed to GetGenerateFile.
                File.Copy(openFilePath + "SignedTenderFile.bds", saveFileFolder + @"\\NotationTemplate.xml", true);
                #endregion

                // Saved here and written back before the field-code pass, so whatever the
                // generation and packing steps leave in IsNeedUpdateWord is replaced by the value
                // from before the check; the exception path does not restore it.
                var IsNeedUpdateWord = CurrentProjectInfo.IsNeedUpdateWord;

                //调用文件生成功能，将批注内容生成到打开的文件信息里面
                string msg = "";
                if (!CheckAndVerifyFileManager.GetGenerateFile(ref msg,
                    CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, saveFileFolder + @"\\NotationTemplate.xml",
                    CurrentProjectInfo.XElementConfig, CurrentProjectInfo.ValidateList,
                    CurrentProjectInfo.TableValidateList, null, null, openFilePath))
                {
                    base.MessageBoxService.Warning("生成文档时发生异常!" + msg);
                    isPass = false;
                    // Generation failure is the only path that returns null rather than a
                    // collection, so callers must handle null as well as isPass being false.
                    return null;
                }
                isPass = true;
                CurrentProjectInfo.GetHideOrDiabledTableIds();//模板中批注了隐藏信息
                //获取核验文件信息
                var CheckAndVerifyFileInfoList = CheckAndVerifyFileManager.GetCheckAndVerifyFileInfo(CurrentProjectInfo.TemplateFileType,
                    CurrentProjectInfo, CurrentProjectInfo.ValidateList);
                var allInfoCollection = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                // isPass stays true only when no item carries the failing result text; an empty
                // list keeps it true.
                isPass = isPass && CheckAndVerifyFileInfoList.All(x => x.CheckResult != "检查未通过");
                allInfoCollection.AddRange(CheckAndVerifyFileInfoList);
                //电子标书校验
                if (isCheckBuildFile)
                {
                    // The archive check runs only when no item has failed, the same condition that
                    // keeps isPass true.
                    if (!allInfoCollection.Any(x => x.CheckResult == "检查未通过"))
                    {
                        string Target = AppDomain.CurrentDomain.BaseDirectory + @"Temp\FileCreator\" + CurrentProjectInfo.ProjectID + @"\TemptEbidNotationTemplate.xml";
                        //复制一份模板批注文件到避免当前批注文件被FileCreator文件夹中的批注文件覆盖
                        File.Copy(AppDomain.CurrentDomain.BaseDirectory + @"Temp\FileCreator\" + CurrentProjectInfo.ProjectID + @"\\NotationTemplate.xml", Target, true);
                        var generateviewmodel = ViewModelExtensions.GetVM<GenerateViewModel>(false);
                        var saveFilePathSave = generateviewmodel.SavePath;
                        // GenerateFileBegin writes its archive to SavePath, so SavePath is pointed
                        // at a unique temporary .zip for this check and restored in the finally
                        // block, leaving the user's chosen path untouched.
                        generateviewmodel.SavePath = Path.GetTempPath() + Guid.NewGuid().ToString() + ".zip";
                        try
                        {
                        var GenInfo = "";
                        // Called with isShowMsg false, so no dialogs appear; if it returns early,
                        // genInfo keeps its empty value.
                        this.GenerateFileBegin(false, ref GenInfo);
                        var eBidFile = new Ciac.EbidFile.CheckEbidFile();
                        eBidFile.Initialize(generateviewmodel.SavePath, 4,
                            Path.GetTempPath() + Guid.NewGuid().ToString());
                        eBidFile.FileVerify();

                        if (!string.IsNullOrEmpty(eBidFile.ErrMsg))
                        {
                            // The component's error text goes to GenEbidFileErrorInfo with
                            // allInfoCollection and two codes, and the check is marked as failed.
                            GenEbidFileErrorInfo(CurrentProjectInfo, allInfoCollection, eBidFile.ErrMsg, new[] { "4.9", "4.10" });
                            isPass = false;
                        }
                        // The temporary archive is removed on success; if verification throws, the
                        // finally block still restores SavePath but the temporary file and the
                        // Target copy stay on disk.
                        File.Delete(generateviewmodel.SavePath);
                        }
                        finally
                        {
                            generateviewmodel.SavePath = saveFilePathSave;
                        }
                        File.Delete(Target);
                    }
                }
                CurrentProjectInfo.IsNeedUpdateWord = IsNeedUpdateWord;
                // Field codes come from both the comma-separated ContainwordFieldName values and
                // every BookMark; for example "a,b" and bookmark "c" give a, b and c.
                var FieldCodeList = CurrentProjectInfo.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.ContainwordFieldName)).SelectMany(x => x.ContainwordFieldName.Split(',')).Distinct().ToList();
                FieldCodeList.AddRange(CurrentProjectInfo.WordTemplateConfigList.Select(x => x.BookMark).Distinct());
                //修改是否需要忽略定位项
                foreach (var t in allInfoCollection)
                {
                    if (String.IsNullOrEmpty(t.WordFieldName))
                    {
                        t.IsVisibilityLocation = Visibility.Hidden;
                    }
                    else if (FieldCodeList.Contains(t.WordFieldName))
                    {
                        t.IsVisibilityLocation = Visibility.Visible;
                    }
                    else
                    {
                        //由于之前采集是只采集一级目录，现在需调整变更地方进行转换
                        t.WordFieldName = Env_Glyh.GetLocationFieldCode(t.WordFieldName);
                        if (!String.IsNullOrEmpty(t.WordFieldName))
                        {
                            if (FieldCodeList.Contains(t.WordFieldName))
                            {
                                t.IsVisibilityLocation = Visibility.Visible;
                            }
                            else
                            {
                                t.IsVisibilityLocation = Visibility.Hidden;
                            }
                        }
                        else
                        {
                            t.IsVisibilityLocation = Visibility.Hidden;
                        }
                    }
                }
                return allInfoCollection;
            }
            catch (Exception e)
            {
                // Any exception is logged and turned into one placeholder row carrying the
                // exception message, with isPass false, so the caller still gets a displayable
                // collection.
                LogHelper.WriteLog("获取核验信息发生异常!" + e);
                isPass = false;
                ThreadSafeObservableCollection<CheckAndVerifyFileInfo> allInfoCollection = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                allInfoCollection.Add(new CheckAndVerifyFileInfo()
                {
                    Idx = "--",
                    CheckContent = "获取核验信息发生异常",
                    CheckResult = "--",
                    ErrorInfo = e.Message,
                    IsVisibilityLocation = Visibility.Hidden
                });
                return allInfoCollection;
            }
        }

        /// <summary>
        /// GenerateFileBegin
        /// </summary>
        /// <param name="isShowMsg">isShowMsg</param>
        /// <param name="genInfo">genInfo</param>
        public override void GenerateFileBegin(bool isShowMsg, ref string genInfo)
        {
            GenerateViewModel generateviewmodel = ViewModelExtensions.GetVM<GenerateViewModel>(false);
            var errorMsg = "";
            // This file exists only after GetCheckAndVerifyFileInfoInfoList has copied it, so
            // packing without a prior check stops here and leaves genInfo unchanged.
            if (!File.Exists(AppDomain.CurrentDomain.BaseDirectory + @"Temp\FileCreator\" + generateviewmodel.CurrentProjectInfo.ProjectID + @"\\NotationTemplate.xml"))
            {
                errorMsg = "没有可用文件，请重新核验文件！";
                if (isShowMsg)
                {
                    generateviewmodel.MessageBoxService.Error(errorMsg);
                }
                return;
            }
            string openFilePath = AppDomain.CurrentDomain.BaseDirectory + @"Temp\FileCreator\" + generateviewmodel.CurrentProjectInfo.ProjectID;
            //创建压缩文件打包过程中的目录
            var zipFolderName = "ZipEBidFile";
            string BuildCompressFilePath = openFilePath + "\\" + zipFolderName;
            // Each staging folder is deleted and recreated so files from an earlier run never
            // reach the new archive.
            if (Directory.Exists(BuildCompressFilePath))
            {
                Directory.Delete(BuildCompressFilePath, true);
            }
            Directory.CreateDirectory(BuildCompressFilePath);
            var TenderFileInfoPath = BuildCompressFilePath + @"\TenderFileInfo";
            if (Directory.Exists(TenderFileInfoPath))
            {
                Directory.Delete(TenderFileInfoPath, true);
            }
            Directory.CreateDirectory(TenderFileInfoPath);
            var editBidFile = BuildCompressFilePath + @"\AttachmentFile";
            if (Directory.Exists(editBidFile))
            {
                Directory.Delete(editBidFile, true);
            }
            Directory.CreateDirectory(editBidFile);
            var attachmentSpecial = BuildCompressFilePath + @"\AttachmentSpecialFile";
            if (Directory.Exists(attachmentSpecial))
            {
                // AttachmentSpecialFile is only cleared here and created later when a region
                // attachment is found, so the archive holds that folder only when such a file
                // exists.
                Directory.Delete(attachmentSpecial, true);
            }
            var procode = generateviewmodel.CurrentProjectInfo.ProjectCode;

            foreach (var zipTenderFile in ZipTenderFileListHast)
            {
                File.Copy(openFilePath + "\\" + zipTenderFile.Key, TenderFileInfoPath + "\\" + procode + zipTenderFile.Value, true);
                //如果是批注文档生成电子标书MD5并给电子标书与标书代码赋值
                if (zipTenderFile.Key == "NotationTemplate.xml")
                {
                    var tenderFileMdiFilePath = TenderFileInfoPath + "\\" + procode + zipTenderFile.Value;
                    var tenderFileMdi = FileEncryptTool.GetMD5(tenderFileMdiFilePath);
                    var xElementTenderFile = XElement.Load(tenderFileMdiFilePath);
                    // genInfo begins with the MD5 of the copied annotation file under 1.01,
                    // followed by four attribute values read from its root element, e.g.
                    // "1.01:<md5>|1.02:x|1.03:y|1.04:z|1.05:w".
                    genInfo = string.Format("1.01:{0}|1.02:{1}|1.03:{2}|1.04:{3}|1.05:{4}", tenderFileMdi, XmlHelper.GetXmlAttributeValue(xElementTenderFile, "1.01"), XmlHelper.GetXmlAttributeValue(xElementTenderFile, "1.02"), XmlHelper.GetXmlAttributeValue(xElementTenderFile, "1.03"), XmlHelper.GetXmlAttributeValue(xElementTenderFile, "1.05"));
                }
            }
            var attachmentReal = BuildCompressFilePath + @"\AttachmentFile";
            if (Directory.Exists(attachmentReal))
            {
                Directory.Delete(attachmentReal, true);
            }
            // The folder was already recreated above, so this delete and create leaves it empty
            // again before attachments are copied in.
            Directory.CreateDirectory(attachmentReal);
            var attachmentDir = generateviewmodel.CurrentProjectInfo.AttachmentDir;
            var attachmentRegion = BuildCompressFilePath + @"\AttachmentRegionFile";
            if (Directory.Exists(attachmentRegion))
            {
                Directory.Delete(attachmentRegion, true);
            }
            Directory.CreateDirectory(attachmentRegion);

            foreach (var attachmentFile in generateviewmodel.CurrentProjectInfo.AttachmentFileInfoList.ToList())
            {
                var realAttachmentFile = attachmentDir + attachmentFile.RelativePath;
                // Attachments whose file is missing under AttachmentDir are skipped without any
                // message.
                if (File.Exists(realAttachmentFile))
                {
                    if (attachmentFile.FileType == AttachmentType.AttachmentRegion)
                    {
                        if (!Directory.Exists(attachmentSpecial))
                        {
                            Directory.CreateDirectory(attachmentSpecial);
                        }
                        File.Copy(realAttachmentFile, attachmentSpecial + "\\" + attachmentFile.FileName + "." + attachmentFile.FileFormat, true);
                    }
                    else if (attachmentFile.FileType == AttachmentType.AttachmentReal)
                    {
                        // Every AttachmentReal file gets the same name, so when several exist only
                        // the last one copied remains.
                        File.Copy(realAttachmentFile, attachmentReal + "\\" + procode + "_实质性响应.pdf", true);
                    }
                    else if (attachmentFile.FileType == AttachmentType.AttachmentRegionScan)
                    {
                        File.Copy(realAttachmentFile, attachmentRegion + "\\" + procode + "_区域性扫描.pdf", true);
                    }
                    else
                    {
                        // Attachments of any other type keep their own name and format and go into
                        // AttachmentFile.
                        File.Copy(realAttachmentFile, editBidFile + "\\" + attachmentFile.FileName + "." + attachmentFile.FileFormat, true);
                    }
                }
            }

            #region  创建保密文件文件夹
            var secretDocPath11 = AppDomain.CurrentDomain.BaseDirectory + @"Temp\FileCreator\" + generateviewmodel.CurrentProjectInfo.ProjectID + @"\保密资料";
            if (!Directory.Exists(secretDocPath11))
            {
                Directory.CreateDirectory(secretDocPath11);
            }

            #endregion

            #region  创建最终加密文件
            // The archive keeps SavePath's extension, such as ".zip"; a SavePath with no dot makes
            // index -1 and Substring throws here, outside the try block.
            var index = generateviewmodel.SavePath.LastIndexOf('.');
            var saveFilePath = secretDocPath11 + @"\" + DateTime.Now.ToString("yyyyMMDDHHmm") + generateviewmodel.SavePath.Substring(index);
            #endregion

            #region  打包文件
            try
            {
                // The archive is built in the 保密资料 folder, copied to SavePath, and then the
                // staging and 保密资料 folders are removed, so only the file at SavePath remains.
                ZipHelper.ZipFiles(BuildCompressFilePath, saveFilePath, false, true);
                File.Copy(saveFilePath, generateviewmodel.SavePath, true);
                File.Delete(saveFilePath);
                Directory.Delete(BuildCompressFilePath, true);
                Directory.Delete(AppDomain.CurrentDomain.BaseDirectory + @"Temp\FileCreator\" + generateviewmodel.CurrentProjectInfo.ProjectID + @"\保密资料", true);
                var fileMd = Ciac.EbidFile.Helper.FileHelper.SHA1File(generateviewmodel.SavePath);
                // The SHA-1 of the final archive and the machine's MAC and disk drive lists are
                // appended, e.g. "...|5.10:<sha1>|5.11:m1,m2|5.12:d1".
                genInfo = genInfo + string.Format("|5.10:{0}|5.11:{1}|5.12:{2}", fileMd, string.Join(",", HardwareHelper.GetAllMacInfo()), string.Join(",", HardwareHelper.GetAllDiskDriveInfo()));
            }
            catch (Exception e)
            {
                if (isShowMsg)
                {
                    // On failure genInfo may hold only the 1.0x part, and staging folders from
                    // this run can remain until the next call clears them.
                    generateviewmodel.MessageBoxService.Info("生成临时加密文件异常!异常信息：" + e.Message);
                }
                LogHelper.WriteLog(e.StackTrace);
                return;
            }
            #endregion
            if (isShowMsg)
            {
                generateviewmodel.MessageBoxService.Info("电子文件生成成功!");
            }
        }
    }
}
