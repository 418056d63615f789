using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

namespace FileVerification.WPF.ViewModel.Areas.Normal.VmBuss
{
    public class CheckAndVerifyFileBuss_Normal : CheckVmBussBase
    {
        public Dictionary<string, string> ZipTenderFileListHast;
        /// <summary>
        /// This maps each generated file name to the suffix it gets inside the package. The project
        /// code is prefixed to that suffix when the file is copied.
        /// </summary>
        public CheckAndVerifyFileBuss_Normal(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
            ZipTenderFileListHast = new Dictionary<string, string>();
            ZipTenderFileListHast.Add(EnvironmentUtil.BaseEnv.BaseEnv.TenderExportFileXml, "\\开标一览表xml.xml");
        }

        public override ThreadSafeObservableCollection<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoInfoList(BidderFileInfo CurrentProjectInfo, out bool isPass, bool isCheckBuildFile = true)
        {
            string logInfo = null;
            try
            {
                var tenderCode = XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "TenderFileType");
                // The template folder is first looked up with the tender type appended to the template
                // name. If that folder is missing, the template is unzipped and the folder it is
                // unzipped to is used.
                string templateDir = AppDomain.CurrentDomain.BaseDirectory + "Template\\" + CurrentProjectInfo.TemplateFileName + tenderCode + "\\";
                if (!Directory.Exists(templateDir))
                {
                    templateDir = ProjectFileManager.Instance.UnZipZbTemplateFile(CurrentProjectInfo, tenderCode) + "\\";
                }
                string projectDir = AppDomain.CurrentDomain.BaseDirectory + LocalApp.PathConfig.TempWordFolder + "\\" + CurrentProjectInfo.ProjectID;
                // The template's export XML is copied into the project's work folder and filled
                // there, as the custom-template check does with the same generator.
                Directory.CreateDirectory(projectDir);
                File.Copy(templateDir + EnvironmentUtil.BaseEnv.BaseEnv.TenderExportFileXml, projectDir + "\\" + EnvironmentUtil.BaseEnv.BaseEnv.TenderExportFileXml, true);
                bool isNeedUpdateWord = CurrentProjectInfo.IsNeedUpdateWord;
                bool success = CheckAndVerifyFileManager.GetGenerateFile(ref logInfo, CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, projectDir + "\\" + EnvironmentUtil.BaseEnv.BaseEnv.TenderExportFileXml, CurrentProjectInfo.XElementConfig,
                    CurrentProjectInfo.ValidateList, CurrentProjectInfo.TableValidateList, null, null, templateDir);
                if (!success)
                {
                    MessageBoxService.Warning("文件生成出错：" + logInfo);
                    isPass = false;
                    return null;
                }
                CurrentProjectInfo.GetHideOrDiabledTableIds();
                List<CheckAndVerifyFileInfo> checkfileinfolist = CheckAndVerifyFileManager.GetCheckAndVerifyFileInfo(CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, CurrentProjectInfo.ValidateList, null);
                var filterCheckAndVerifyList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                isPass = true;
                // The check passes only when no result is marked "失败". An empty result list
                // therefore counts as a pass.
                isPass = isPass && checkfileinfolist.All(x => x.CheckResult != "失败");
                filterCheckAndVerifyList.AddRange(checkfileinfolist);
                // The generation call can overwrite IsNeedUpdateWord on the project, so the value
                // captured before generation is put back here and later steps see the caller's
                // setting.
                CurrentProjectInfo.IsNeedUpdateWord = isNeedUpdateWord;
                var knowWorldTemplateConfigList = CurrentProjectInfo.WordTemplateConfigList
                                .Where(x => !string.IsNullOrEmpty(x.ContainwordFieldName))
                                .SelectMany(x => x.ContainwordFieldName.Split(',')).Distinct().ToList();
                // Bookmarks are added after the comma-separated field names, so a result's
                // WordFieldName can match either one. Duplicates across the two lists do not
                // matter because the list is only used with Contains.
                knowWorldTemplateConfigList.AddRange(CurrentProjectInfo.WordTemplateConfigList.Select(x => x.BookMark).Distinct().ToList());
                // The locate button is shown only for results whose field name appears in the
                // template config. An empty name or an unknown name hides it.
                foreach (var item in filterCheckAndVerifyList)
                {
                    if (string.IsNullOrEmpty(item.WordFieldName))
                    {
                        item.IsVisibilityLocation = Visibility.Hidden;
                    }
                    else if (knowWorldTemplateConfigList.Contains(item.WordFieldName))
                    {
                        item.IsVisibilityLocation = Visibility.Visible;
                    }
                    else
                    {
                        item.IsVisibilityLocation = Visibility.Hidden;
                    }
                }
                return filterCheckAndVerifyList;
            }
            catch (Exception ex)
            {
                var errorMsg = ex.ToString();
                LogHelper.WriteLog("检查并校验文件发生异常" + errorMsg);
                isPass = false;
                ThreadSafeObservableCollection<CheckAndVerifyFileInfo> formatList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                formatList.Add(new CheckAndVerifyFileInfo()
                {
                    Idx = "0",
                    CheckContent = "文件生成失败！",
                    CheckResult = "失败",
                    ErrorInfo = ex.Message,
                    IsVisibilityLocation = Visibility.Hidden
                });
                return formatList;
            }
        }
        /// <summary>
        /// 生成文件
        /// </summary>
        public override void GenerateFileBegin(bool isShowMsg, ref string genInfo)
        {
            var vmgenerate = ViewModelExtensions.GetVM<GenerateViewModel>(false);
            string errorInfo = "";
            // Packing requires the export XML the check generates in the project's temp folder.
            // Without it nothing is created and genInfo is left unchanged.
            if (!File.Exists(AppDomain.CurrentDomain.BaseDirectory + LocalApp.PathConfig.TempWordFolder + "\\" + vmgenerate.CurrentProjectInfo.ProjectID + "\\" + EnvironmentUtil.BaseEnv.BaseEnv.TenderExportFileXml))
            {
                errorInfo = "文件不存在,无法打包！";
                if (isShowMsg)
                {
                    vmgenerate.MessageBoxService.Error(errorInfo);
                }
                return;
            }

            string generateFilePath = AppDomain.CurrentDomain.BaseDirectory + LocalApp.PathConfig.TempWordFolder + "\\" + vmgenerate.CurrentProjectInfo.ProjectID;
            string guid_name = "GenerateTemp";
            string tempGeneratepath = generateFilePath + "\\" + guid_name;
            // The work folder is deleted and recreated so files from an earlier packing run cannot
            // end up in the new archive.
            if (System.IO.Directory.Exists(tempGeneratepath))
            {
                System.IO.Directory.Delete(tempGeneratepath, true);
            }
            System.IO.Directory.CreateDirectory(tempGeneratepath);

            //查看打包需要的文件夹是否存在
            string tempZippath = tempGeneratepath + "\\" + vmgenerate.CurrentProjectInfo.TemplateFileName + LocalApp.PathConfig.ZipFileSuffix;
            if (System.IO.Directory.Exists(tempZippath))
            {
                System.IO.Directory.Delete(tempZippath, true);
            }
            System.IO.Directory.CreateDirectory(tempZippath);


            string wordFileDir = tempGeneratepath + "\\" + LocalApp.FilePath_Name.PagkageFileOutBoxFile;
            if (System.IO.Directory.Exists(wordFileDir))
            {
                System.IO.Directory.Delete(wordFileDir, true);
            }
            System.IO.Directory.CreateDirectory(wordFileDir);
            //复制投标文件列表和ZB文件
            var newProjectCode = vmgenerate.CurrentProjectInfo.ProjectCode;
            // Each generated index file is copied into the zip folder under a name prefixed with
            // the project code. The generated export XML's copy is hashed and read to build genInfo.
            foreach (var zipTenderFile in ZipTenderFileListHast)
            {
                System.IO.File.Copy(generateFilePath + "\\" + zipTenderFile.Key, tempZippath + "\\" + newProjectCode + zipTenderFile.Value, true);
                if (zipTenderFile.Key == EnvironmentUtil.BaseEnv.BaseEnv.TenderExportFileXml)
                {
                    //获取投标文件的MD5
                    var zipTenderFilePath = tempZippath + "\\" + newProjectCode + zipTenderFile.Value;
                    // The MD5 is taken from the copied file, which has the same content as the
                    // file that goes into the archive.
                    var MD5String = FileEncryptTool.GetMD5(zipTenderFilePath);
                    //文件转换成xml对象
                    var zbProjectXml = XElement.Load(zipTenderFilePath);
                    genInfo = string.Format(@"开标一览表信息： zbmd5：{0}，标多多开标一览表版本：{1}，标段名称：{2}，标段编号：{3}", MD5String, XmlHelper.GetXmlAttributeValue(zbProjectXml, "KeBiaoVer"), XmlHelper.GetXmlAttributeValue(zbProjectXml, "TenderFileName"), XmlHelper.GetXmlAttributeValue(zbProjectXml, "TenderParaCode"), XmlHelper.GetXmlAttributeValue(zbProjectXml, "OrigFileName"));
                }
            }
            //如果项目包含附件，将附件放入压缩包
            var fileInfoList = vmgenerate.CurrentProjectInfo.AttachmentFileInfoList.ToList();
            string DZDAPath = vmgenerate.CurrentProjectInfo.AttachmentDir;
            // Attachments whose source file no longer exists are skipped without an error. The
            // ones that exist are grouped into sub-folders by FileTypeStr.
            foreach (var item in fileInfoList)
            {
                var sourcePath = DZDAPath + item.RelativePath;
                if (File.Exists(sourcePath))
                {
                    string afterPath = tempGeneratepath + "\\" + item.FileTypeStr;
                    if (!Directory.Exists(afterPath))
                        Directory.CreateDirectory(afterPath);
                    File.Copy(sourcePath, afterPath + "\\" + item.FileName + "." + item.FileFormat, true);
                }
            }
            //内部文件打包
            string innerWordFileDir = vmgenerate.CurrentProjectInfo.BaseDir + LocalApp.PathConfig.WordInnerFile;
            // Inner Word files are zipped into the work folder only when their folder exists.
            if (System.IO.Directory.Exists(innerWordFileDir))
            {
                ZipHelper.ZipFiles(innerWordFileDir, tempGeneratepath + "\\" + LocalApp.PathConfig.WordInnerFile, false, true);
            }
            var FilepathfolderTemp = generateFilePath + "\\" + LocalApp.PathConfig.ZipFileSuffix;
            if (!System.IO.Directory.Exists(FilepathfolderTemp))
            {
                System.IO.Directory.CreateDirectory(FilepathfolderTemp);
            }
            // The temporary archive keeps the save path's extension and takes a timestamp as its
            // name. For example, a save path ending in ".zip" gives "<yyyyMMddHHmmss>.zip" inside
            // the ZipFileSuffix folder.
            int indexNum = vmgenerate.SavePath.LastIndexOf('.');
            FilepathfolderTemp = FilepathfolderTemp + "\\" + DateTime.Now.ToString("yyyyMMddHHmmss") + vmgenerate.SavePath.Substring(indexNum);
            try
            {
                // The archive is built in a work folder and then copied over SavePath, so an
                // existing file at the save path is replaced. After that the temporary archive and
                // work folders are removed.
                ZipHelper.ZipFiles(tempGeneratepath, FilepathfolderTemp, false, true);
                System.IO.File.Copy(FilepathfolderTemp, vmgenerate.SavePath, true);
                System.IO.File.Delete(FilepathfolderTemp);
                System.IO.Directory.Delete(tempGeneratepath, true);
                System.IO.Directory.Delete(generateFilePath + "\\" + LocalApp.PathConfig.ZipFileSuffix, true);
            }
            catch (Exception ex)
            {
                if (isShowMsg)
                {
                    vmgenerate.MessageBoxService.Error("失败原因：" + ex.Message);
                }
                LogHelper.WriteLog(ex.StackTrace);
                return;
            }

            if (isShowMsg)
            {
                vmgenerate.MessageBoxService.Info("打包完成！");
            }
        }
    }
}
