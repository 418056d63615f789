/*
 * Runs the bid-file checks for a project and builds its final bid package.
 * GetCheckAndVerifyFileInfoInfoList fills in evaluation texts, generates the document, gathers the
 * check rows and adds failed rows for required imports that are still missing. When asked, and
 * when nothing has failed, it does a trial build through GenerateFileBegin with the shared
 * GenerateViewModel's SavePath pointed at a temp file, then unpacks a matching attachment to check
 * it. GenerateFileBegin rebuilds a staging folder under the project base directory, zips it and
 * copies the zip to SavePath, while building a genInfo summary string.
 */
using Caliburn.Micro;
using Ciac.EbidFile;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.FjJl;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.FjJl.VmBuss
{
    /// <summary>
    /// Check-and-generate logic for this area, built on CheckVmBussBase; GenerateFileBegin
    /// overrides the base build step and is also called from the check method.
    /// </summary>
    public class CheckAndVerifyFileBuss_FjJl : CheckVmBussBase
    {
        /// <summary>
        /// 投标文件压缩文件列表（KEY文件名，值:描述）     
        /// </summary>
        public Dictionary<string, string> ZipBidderFileListHast;
        /// <summary>
        /// Holds the same two file names as the keys of ZipBidderFileListHast.
        /// </summary>
        public string[] ZipBidderFileList;

        public CheckAndVerifyFileBuss_FjJl(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
            // Each key is a file in the project base directory and each value is the extension it
            // gets when copied into the package, e.g. PrintProject.xml becomes
            // <ProjectCode>.xpxml.
            ZipBidderFileListHast = new Dictionary<string, string>();
            ZipBidderFileList = new string[] { "HtmlBiddingDocument.xsl", "PrintProject.xml" };
            ZipBidderFileListHast.Add("PrintProject.xml", ".xpxml");
            ZipBidderFileListHast.Add("HtmlBiddingDocument.xsl", ".htmxl");
        }

        /// <summary>
        /// isPass is true only if no returned row has a failed result. Returns null when document
        /// generation fails, and returns a single failed row when an exception is caught.
        /// isCheckBuildFile turns the trial package build on or off.
        /// </summary>
        public override ThreadSafeObservableCollection<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoInfoList(BidderFileInfo CurrentProjectInfo, out bool isPass, bool isCheckBuildFile = true)
        {
            string templateFileName;
            string baseDir;
            try
            {
                // Template folder path, ending in a backslash: application base directory +
                // "Template\" + TemplateFileName + "\".
                templateFileName = AppDomain.CurrentDomain.BaseDirectory + "Template\\" + CurrentProjectInfo.TemplateFileName + @"\";
                baseDir = CurrentProjectInfo.BaseDir;
                // Saved here and written back on the generation-failure return and again after the
                // trial build, so the caller sees the value it passed in on both paths.
                var isNeedUpdateWord = CurrentProjectInfo.IsNeedUpdateWord;
                string tempPath = "";
                //窗口描述等赋值业务逻辑
                foreach (var item in CurrentProjectInfo.PrimaryEvaluateInfoList)
                {
                    if (!string.IsNullOrEmpty(item.FieldCode))
                    {   
                        // PSBZ is used as a format string and overwritten in place. For example,
                        // "工期{0}天" with a matching value "90" becomes "工期90天". An empty value
                        // gives "无". With no matching entry the argument is null and {0} becomes
                        // empty.
                        item.PSBZ = string.Format(item.PSBZ, CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == item.FieldCode).Select(x => string.IsNullOrEmpty(x.Value) ? "无" : x.Value).FirstOrDefault());
                    }
                }
                EvaluateInfoManager.DetailEvaluateSpecial(CurrentProjectInfo.ProjectInfoList, CurrentProjectInfo.TechArticlesList);
                // On failure, tempPath holds the text that is shown after the warning prefix.
                if (!CheckAndVerifyFileManager.GetGenerateFile(ref tempPath, CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, baseDir + "OLD.docx", CurrentProjectInfo.XElementConfig, CurrentProjectInfo.ValidateList, CurrentProjectInfo.TableValidateList, null, null, templateFileName))
                {
                    CurrentProjectInfo.IsNeedUpdateWord = isNeedUpdateWord;
                    MessageBoxService.Warning("校验文件信息出错：" + tempPath);
                    isPass = false;
                    return null;
                }
                CurrentProjectInfo.GetHideOrDiabledTableIds();
                List<CheckAndVerifyFileInfo> modeList = CheckAndVerifyFileManager.GetCheckAndVerifyFileInfo(CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, CurrentProjectInfo.ValidateList, null);
                ThreadSafeObservableCollection<CheckAndVerifyFileInfo> temp = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                isPass = true;
                // All() on an empty list is true, so a project with no check rows passes this
                // step.
                isPass = isPass && modeList.All(x => x.CheckResult != Common.Constants.CheckResultFailed);
                temp.AddRange(modeList);
                //是否通过判断是否有错误信息
                var winNotImport =  CurrentProjectInfo.WordTemplateConfigList.Where(t => t.IsMustImport == true && (t.IsImported == null || t.IsImported == false) || (t.IsImportBillFxzb == true && t.IsImportBillFxzbed != true)).ToList();
                if (winNotImport != null && winNotImport.Count > 0)
                {
                    isPass = false;
                    foreach (var item in winNotImport)
                    {
                        if (item.IsImported == null || item.IsImported == false)
                        {
                            // Idx continues the numbering from the rows already added; with 5 rows
                            // the new one gets "6". WordFieldName "Idx|ParentIdx" is resolved to a
                            // location in the loop below.
                            temp.Add(new CheckAndVerifyFileInfo() { CheckContent = item.Name, CheckResult = Common.Constants.CheckResultFailed, Idx = (temp.Count + 1).ToString(), IsVisibilityLocation = System.Windows.Visibility.Visible, WordFieldName = item.Idx + "|" + item.ParentIdx, ErrorInfo = "未导入" });
                        }
                        // A config that meets both conditions adds two failed rows.
                        if (item.IsImportBillFxzb == true)
                        {
                            temp.Add(new CheckAndVerifyFileInfo() { CheckContent = "导入的清标信息", CheckResult = Common.Constants.CheckResultFailed, Idx = (temp.Count + 1).ToString(), IsVisibilityLocation = System.Windows.Visibility.Visible, WordFieldName = item.Idx + "|" + item.ParentIdx, ErrorInfo = "未导入" });
                        }
                    }
                }
                if (isCheckBuildFile)
                {
                    #region 无错误时试生成投标文件最终稿并校验
                    // The trial build runs only when no row, check or import, has failed so far.
                    var modeListNew = temp.Where(x => x.CheckResult == Common.Constants.CheckResultFailed).ToList();
                    if (!modeListNew.Any())
                    {
                        var projectBaseInfo = CurrentProjectInfo;
                        var vmGenerateViewModel = ViewModelExtensions.GetVM<GenerateViewModel>(false);
                        var oldSAvepath = vmGenerateViewModel.SavePath;
                        // The shared GenerateViewModel has its SavePath pointed at a throwaway
                        // .ebid in the temp folder so the trial build never writes over the user's
                        // chosen output. The old path is put back in the finally block, also when
                        // the check throws.
                        vmGenerateViewModel.SavePath = Path.GetTempPath() + Guid.NewGuid().ToString() + ".ebid";
                        try
                        {
                        var wordDest = "";
                        // Called with isShowMsg false, so it shows no dialogs. It can return early
                        // without writing the temp package (missing Match.xml or attachment);
                        // File.Delete below does not throw when the file is absent.
                        GenerateFileBegin(false, ref wordDest);

                        // Only the first attachment whose name contains 投标文件最终稿 is checked; if
                        // none exists, no package check is done.
                        var zipFileList = Directory.GetFiles(projectBaseInfo.AttachmentDir, "*投标文件最终稿*").FirstOrDefault();
                        if (!string.IsNullOrEmpty(zipFileList))
                        {
                            CheckEbidFile cef = new CheckEbidFile();
                            cef.Initialize(vmGenerateViewModel.SavePath, 3, Path.GetTempPath() + Guid.NewGuid().ToString());
                            cef.FileUnPack(zipFileList);
                            // A non-empty ErrMsg means the unpack check failed;
                            // GenEbidFileErrorInfo turns the message into rows in temp.
                            if (!string.IsNullOrEmpty(cef.ErrMsg))
                            {
                                GenEbidFileErrorInfo(projectBaseInfo, temp, cef.ErrMsg, new string[] { "投标文件最终稿" });
                                isPass = false;
                            }
                        }
                        File.Delete(vmGenerateViewModel.SavePath);
                        }
                        finally
                        {
                            vmGenerateViewModel.SavePath = oldSAvepath;
                        }
                    }
                    #endregion
                }
                CurrentProjectInfo.IsNeedUpdateWord = isNeedUpdateWord;
                // Location targets are every comma-separated ContainwordFieldName entry plus every
                // BookMark. Duplicates across the two parts do not affect Contains.
                var listBookMark = CurrentProjectInfo.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.ContainwordFieldName)).SelectMany(x => x.ContainwordFieldName.Split(',')).Distinct().ToList();
                listBookMark.AddRange(CurrentProjectInfo.WordTemplateConfigList.Select(x => x.BookMark).Distinct());
                foreach (var item in temp)
                {
                    // A row's locate button is shown only when its field name matches a target
                    // directly or after mapping through Env_FjJl.GetLocationFieldCode. The mapped
                    // name replaces WordFieldName.
                    if (string.IsNullOrEmpty(item.WordFieldName))
                    {
                        item.IsVisibilityLocation = System.Windows.Visibility.Collapsed;
                    }
                    else if (listBookMark.Contains(item.WordFieldName))
                    {
                        item.IsVisibilityLocation = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        item.WordFieldName = Env_FjJl.GetLocationFieldCode(item.WordFieldName);
                        if (!string.IsNullOrEmpty(item.WordFieldName))
                        {
                            if (listBookMark.Contains(item.WordFieldName))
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
                return temp;
            }
            catch (Exception ex)
            {
                // The whole exception is logged, but only its message reaches the row.
                // IsNeedUpdateWord is not restored on this path.
                LogHelper.WriteLog("校验文件信息出错：" + ex);
                isPass = false;
                ThreadSafeObservableCollection<CheckAndVerifyFileInfo> temp = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                temp.Add(new CheckAndVerifyFileInfo()
                {
                    Idx = "0",
                    CheckContent = "报告生成失败",
                    CheckResult = Common.Constants.CheckResultFailed,
                    ErrorInfo = ex.Message,
                    IsVisibilityLocation = System.Windows.Visibility.Collapsed
                });
                return temp;
            }
        }

        /// <summary>
        /// Builds the package from the shared GenerateViewModel's project and writes it to
        /// vm.SavePath. genInfo receives the file format, tool details and hashes. Every early
        /// return leaves the package unwritten, with a message shown only when isShowMsg is true.
        /// </summary>
        public override void GenerateFileBegin(bool isShowMsg, ref string genInfo)
        {
            GenerateViewModel vm = ViewModelExtensions.GetVM<GenerateViewModel>(false);
            if (vm != null)
            {
                // Read once here; when called from the check method this is the temp .ebid path.
                var orSavePath = vm.SavePath;//投标文件最终路径
                string strTip = string.Empty;
                var strAppRootDir = vm.CurrentProjectInfo.BaseDir; ;

                // Without Match.xml in the base directory nothing is built and genInfo is left
                // unchanged.
                if (!File.Exists(strAppRootDir + @"Match.xml"))
                {
                    strTip = "项目编号对应的评标方法数据不存在，无法评审！";
                    if (isShowMsg)
                    {
                        vm.MessageBoxService.Error(strTip);
                    }
                    return;
                }
                #region 文件夹准备
                var ZipBidderFilGenerateNamelst = "投标文件最终稿";
                var zipdir = strAppRootDir + ZipBidderFilGenerateNamelst;
                // The staging folder is deleted and recreated on every run, so files from an
                // earlier build never reach the package. It holds the subfolders 投标文件 and
                // 评标办法和各种表格.
                if (Directory.Exists(zipdir))
                {
                    Directory.Delete(zipdir, true);
                }
                Directory.CreateDirectory(zipdir);
                var ZipBidderFileDir = zipdir + @"\投标文件";
                if (Directory.Exists(ZipBidderFileDir))
                {
                    Directory.Delete(ZipBidderFileDir, true);
                }
                Directory.CreateDirectory(ZipBidderFileDir);
                var ZipOtherFileDir = zipdir + @"\评标办法和各种表格";
                if (Directory.Exists(ZipOtherFileDir))
                {
                    Directory.Delete(ZipOtherFileDir, true);
                }
                Directory.CreateDirectory(ZipOtherFileDir);
                #endregion
                //附件复制到指定文件夹
                var fileList = vm.CurrentProjectInfo.AttachmentFileInfoList.ToList();
                var savePath = vm.CurrentProjectInfo.AttachmentDir;
                foreach (var item in fileList)
                {
                    // Source is AttachmentDir + RelativePath. One missing file stops the whole
                    // build and leaves the staging folder on disk.
                    var sourcePath = savePath + item.RelativePath;
                    if (!File.Exists(sourcePath))
                    {
                        if (isShowMsg)
                            vm.MessageBoxService.Warning("找不到文件路径" + item.FileName + ",生成终止！");
                        return;
                    }
                    else
                    {
                        // Copied as FileName.FileFormat, overwriting a file of the same name.
                        File.Copy(sourcePath, ZipOtherFileDir + @"\" + item.FileName + $"." + item.FileFormat, true);
                    }
                }
                //文件复制到指定文件夹
                var reportname = vm.CurrentProjectInfo.ProjectCode;
                foreach (var item in ZipBidderFileListHast)
                {

                    // For example, with project code "A1", HtmlBiddingDocument.xsl is copied as
                    // A1.htmxl.
                    System.IO.File.Copy(strAppRootDir + item.Key, ZipBidderFileDir + @"\" + reportname + item.Value, true);

                    if (item.Key == "HtmlBiddingDocument.xsl")
                    {
                        var currentFile = ZipBidderFileDir + @"\" + reportname + item.Value;
                        // genInfo starts from the MD5 of the copied file and the toolsvendor,
                        // creator, version and createtime attributes of its root element.
                        var md5 = FileEncryptTool.GetMD5(currentFile);
                        var rootElement = XElement.Load(currentFile);
                        genInfo = string.Format("投标文件格式：{0}  制作工具名称：{1} 制作单位：{2} 制作版本：{3} 制作日期：{4}"
                               , md5
                               , XmlHelper.GetXmlAttributeValue(rootElement, "toolsvendor")
                               , XmlHelper.GetXmlAttributeValue(rootElement, "creator")
                               , XmlHelper.GetXmlAttributeValue(rootElement, "version")
                               , XmlHelper.GetXmlAttributeValue(rootElement, "createtime"));
                    }
                }
                //文件夹打包成ebid文件
                var strAppRootOldDir = strAppRootDir + @"\投标文件最终稿_临时文件";
                //创建临时文件夹
                if (!Directory.Exists(strAppRootOldDir))
                {
                    Directory.CreateDirectory(strAppRootOldDir);
                }
                // The temp zip takes the extension of the save path after its last dot, e.g.
                // ".ebid", behind a timestamp to the millisecond.
                var posInt32 = orSavePath.LastIndexOf('.');
                strAppRootOldDir = strAppRootOldDir + @"\" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + orSavePath.Substring(posInt32);
                try
                {
                    
                    // The staging folder is zipped into the temp file, which is copied over the
                    // save path before the temp file and both folders are removed.
                    ZipHelper.ZipFiles(zipdir, strAppRootOldDir, false, true);
                    File.Copy(strAppRootOldDir, orSavePath, true);
                    File.Delete(strAppRootOldDir);
                    System.IO.Directory.Delete(zipdir, true);
                    System.IO.Directory.Delete(strAppRootDir + @"\投标文件最终稿_临时文件", true);
                    var filesha1 = FileHelper.SHA1File(orSavePath);
                    // The SHA1 is taken from the final copy at the save path, followed by all MAC
                    // addresses and disk drive serials.
                    genInfo = genInfo + $"文件SHA1：{filesha1}" + $"计算机MAC地址：{string.Join(",", HardwareHelper.GetAllMacInfo())}" + $"硬盘驱动器序列号：{string.Join(",", HardwareHelper.GetAllDiskDriveInfo())}";
                }
                catch (Exception ex)
                {
                    // Any failure while packing or cleaning up ends the build. genInfo may already
                    // hold the MD5 part while the save path holds no new package.
                    if (isShowMsg)
                        vm.MessageBoxService.Error("生成投标文件最终稿失败：" + ex.Message);
                    return;
                }
                if (isShowMsg)
                {
                    vm.MessageBoxService.Info("生成投标文件最终稿成功！");
                }
            }
        }
    }
}
