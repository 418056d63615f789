/*
 * Runs the format check for a bid project and packs the generated bid file.
 * GetCheckAndVerifyFileInfoInfoList asks CheckAndVerifyFileManager to generate the framework file
 * and then run the checks. It derives a pass flag from the results and decides, row by row,
 * whether each row's location link is shown. GenerateFileBegin takes its project and save path
 * from the GenerateViewModel and gathers the decrypted bidder files into ZipBidderFileListHast. It
 * then rebuilds a working folder, copies attachments and bidder files into it, zips it to the save
 * path and returns the ebid file's MD5 and header attributes through genInfo.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using FileVerification.Business.DataManager;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using System.Windows;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Normal.VmBuss
{
    public class CheckAndVerifyFileBuss_Normal : CheckVmBussBase
    {
        /// <summary>
        /// Maps a source path, relative to the project's working directory, to the bare file name
        /// used in the packed config folder. It is filled by the constructor and GenerateFileBegin
        /// and is read only by GenerateFileBegin's copy loop.
        /// </summary>
        public Dictionary<string,string> ZipBidderFileListHast; 
        public CheckAndVerifyFileBuss_Normal(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
            ZipBidderFileListHast =new Dictionary<string, string>();
            // Because of this seed, every generation that gets past the input checks copies the
            // ebid file and builds genInfo from it.
            ZipBidderFileListHast.Add(ParserFileHelper.EbidFileName,ParserFileHelper.EbidFileName);
        }
        /// <summary>
        /// 获取校验的文档资料对象
        /// </summary>
        public override ThreadSafeObservableCollection<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoInfoList(BidderFileInfo CurrentProjectInfo, out bool isPass, bool isCheckBuildFile = true)
        {
            try
            {
                // No separator is inserted between the base directory, ConfigDirectory and the
                // template name, so each constant must end with its own separator.
                string TemplateFilePath = AppDomain.CurrentDomain.BaseDirectory + Constant.ConfigDirectory + CurrentProjectInfo.TemplateFileName + ".docx";
                var ProjectBaseDir = CurrentProjectInfo.BaseDir;
                // The flag is read before the manager calls so that it can be written back after
                // the checks, whatever those calls do to it.
                bool isNeedUpdateWord = CurrentProjectInfo.IsNeedUpdateWord;
                string message = null;
                // The ebid file the bid template put in the project folder is generated in place
                // (GenerateFileBegin packs it). If it is not generated, the caller gets null rather
                // than an empty list, with isPass false.
                if (CheckAndVerifyFileManager.GetGenerateFile(ref message, CurrentProjectInfo.TemplateFileType, CurrentProjectInfo,
                    ProjectBaseDir + ParserFileHelper.EbidFileName, CurrentProjectInfo.XElementConfig,
                    CurrentProjectInfo.ValidateList, CurrentProjectInfo.TableValidateList, null, null,
                    TemplateFilePath) == false)
                {
                    MessageBoxService.Warning("生成FrameWork文件失败：" + message);
                    isPass = false;
                    return null;
                }
                CurrentProjectInfo.GetHideOrDiabledTableIds();
                List<CheckAndVerifyFileInfo> resultList = CheckAndVerifyFileManager.GetCheckAndVerifyFileInfo(
                    CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, CurrentProjectInfo.ValidateList, null);
                ThreadSafeObservableCollection<CheckAndVerifyFileInfo> backList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                isPass = true;
                // All returns true on an empty list, so a run with no check rows passes. Any row
                // whose result is "失败" makes the run fail.
                isPass &= resultList.All(x => x.CheckResult != "失败");
                backList.AddRange(resultList);
                // Restores the flag read at the start, undoing any change made during generation
                // or checking.
                CurrentProjectInfo.IsNeedUpdateWord = isNeedUpdateWord;
                //wordtemplate中配置的bookarkName去重
                var tempConfigBookmarks = CurrentProjectInfo.WordTemplateConfigList.
                    Where(x => !string.IsNullOrEmpty(x.ContainwordFieldName)).SelectMany(x => x.ContainwordFieldName.Split(',')).Distinct().ToList();
                // For example, ContainwordFieldName values "A,B" and "B", plus BookMark "C", give
                // the list A, B, C. Split does not trim, so "A, B" would yield " B", which would
                // not match a field named "B".
                var contentBookMarks = CurrentProjectInfo.WordTemplateConfigList.Select(x => x.BookMark).Distinct();
                //存储需要和配置进行比较的BookmarkName
                tempConfigBookmarks.AddRange(contentBookMarks);
                //如果当前的配置中带有该内容，则该内容有值
                foreach (CheckAndVerifyFileInfo checkAndVerifyFileInfo in backList)
                {
                    // Rows without a field name have no place in the document to point to, so
                    // their location link is hidden.
                    if (string.IsNullOrEmpty(checkAndVerifyFileInfo.WordFieldName))
                    {
                        checkAndVerifyFileInfo.IsVisibilityLocation = Visibility.Hidden;    
                    }
                    else
                    {
                        // List.Contains compares strings ordinally and is case-sensitive, so the
                        // field name must match a configured bookmark exactly.
                        if (tempConfigBookmarks.Contains(checkAndVerifyFileInfo.WordFieldName))
                        {
                            checkAndVerifyFileInfo.IsVisibilityLocation = Visibility.Visible;
                        }
                        else
                        {
                            checkAndVerifyFileInfo.IsVisibilityLocation = Visibility.Hidden;
                        }
                    }
                }
                return backList;
            }
            catch (Exception ex)
            {
                // Instead of null, this returns a single failed row so the caller can show the
                // error. The row's message prefers the inner exception's text.
                LogHelper.WriteLog("格式审查发生异常：" + ex);
                isPass = false;
                ThreadSafeObservableCollection<CheckAndVerifyFileInfo> backList_error = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                backList_error.Add(new CheckAndVerifyFileInfo
                {
                    Idx = "1",
                    CheckContent = "格式审查发生异常",
                    CheckResult = "失败",
                    ErrorInfo = ex.InnerException != null ? ex.InnerException.Message : ex.Message,
                    IsVisibilityLocation = Visibility.Hidden
                });
                return backList_error;
            }
        }
        /// <summary>
        /// 获取投标文件生成之前的重置数据内容
        /// </summary>
        public override void GenerateFileBegin(bool isShowMsg,ref string genInfo)
        {
           
            //扫描ZIp文件，生成MD5值

            var BidderUploadVm = ViewModelExtensions.GetVM<GenerateViewModel>(false);
            // When no GenerateViewModel is found, the method does nothing: genInfo keeps its value
            // and no message is shown.
            if (BidderUploadVm != null)
            {
                GenerateViewModel bidderFileUploadViewModel = BidderUploadVm;
                var currFileUpSavePath = bidderFileUploadViewModel.SavePath;
                string ErrorMessage = string.Empty;
                string p1, p2, p3, p4;
                p1 = p2 = p3 = p4 = string.Empty;
                // dirBase is the project's working directory, built by plain string joining from
                // the base directory, BidderWorking and the project ID.
                var dirBase = AppDomain.CurrentDomain.BaseDirectory + Constant.BidderWorking +
                              bidderFileUploadViewModel.CurrentProjectInfo.ProjectID;
                var currFileBidderDir = dirBase + Constant.BidderZipDir;
                if (Directory.Exists(currFileBidderDir))
                {
                    // GetFiles lists only top-level files, so files in subfolders of the zip
                    // folder are not packed.
                    var fileList = Directory.GetFiles(currFileBidderDir);
                    if (fileList.Length == 0)
                    {
                        ErrorMessage = "解密文件失败或者解密过后的文件夹为空，请检查解密之后的电子投标文件!";
                        if (isShowMsg)
                        {
                            bidderFileUploadViewModel.MessageBoxService.Error(ErrorMessage);
                        }
                        return;
                    }
                    foreach (var filePath in fileList)
                    {
                        var fileName = Path.GetFileName(filePath);
                        // The key is joined to dirBase at the copy step, so it must stay relative
                        // to dirBase. The value is the bare file name. Set, not added, as the list
                        // outlives one generation.
                        ZipBidderFileListHast["BidderZipDir\\"+fileName] = fileName;
                    }
                }
                else
                {
                    //如果文件夹不存在，判断当前的文件夹下是否存在.ebid文件，存在就把文件加入进入队列中
                    if (!File.Exists(dirBase + Constant.BidderFileName))
                    {
                        ErrorMessage = "解密文件失败或者解密过后的文件夹为空，请检查解密之后的电子投标文件!";
                        if (isShowMsg)
                        {
                            bidderFileUploadViewModel.MessageBoxService.Error(ErrorMessage);
                        }
                        return;
                    }
                    // This branch is used only when there is no zip folder and the bidder file
                    // itself exists.
                    ZipBidderFileListHast[Constant.BidderFileName] = Constant.BidderFileName;
                }
                p1 = Constant.BidderXMLFileDir;
                // p3 is the root of everything that gets zipped. It is wiped and recreated so
                // files from an earlier run never reach the package.
                p3 = dirBase + Constant.GenerateDirectory + p1;
                if (Directory.Exists(p3))
                {
                    Directory.Delete(p3, true);
                }
                Directory.CreateDirectory(p3);
                // The config folder is nested inside p3 and named after the template plus
                // "Config". It receives the bidder files below.
                p2 = p3 + Constant.GenerateDirectory + bidderFileUploadViewModel.CurrentProjectInfo.TemplateFileName + "Config";
                if (Directory.Exists(p2))
                {
                    Directory.Delete(p2, true);
                }
                Directory.CreateDirectory(p2);
                p4 = p3 + Constant.AttachmentDirectory;
                if (Directory.Exists(p4))
                {
                    Directory.Delete(p4, true);
                }
                Directory.CreateDirectory(p4);
                var attchFileLst = bidderFileUploadViewModel.CurrentProjectInfo.AttachmentFileInfoList.ToList();
                var currAttchDir = bidderFileUploadViewModel.CurrentProjectInfo.AttachmentDir;
                // A missing attachment ends the method before zipping, so nothing is written to
                // the save path and the working folder is left in place.
                foreach (var fileInfo in attchFileLst)
                {
                    var fileFullPath = currAttchDir + fileInfo.RelativePath;
                    if (!File.Exists(fileFullPath))
                    {
                        if (isShowMsg)
                        {
                            bidderFileUploadViewModel.MessageBoxService.Warning("所选择的目录下缺少：" + fileInfo.FileName + ".zip-该文件");
                        }
                        return;
                    }
                    // The copy is named FileName + "." + FileFormat, whatever the source file is
                    // called, and any earlier copy is overwritten.
                    File.Copy(fileFullPath, p4 + Constant.SeparatorChar + fileInfo.FileName + "." + fileInfo.FileFormat, true);
                } 
                var projectCode = bidderFileUploadViewModel.CurrentProjectInfo.ProjectCode;
                foreach (var fileKey in ZipBidderFileListHast)
                {
                    // A name that starts with a separator goes into a folder named after the
                    // project code, which is created first.
                    Directory.CreateDirectory(Path.GetDirectoryName(p2 + Constant.SeparatorChar + projectCode + fileKey.Value));
                    // Sources resolve against dirBase, and targets get the project code as a
                    // prefix. With code "P01", key "BidderZipDir\a.pdf" and value "a.pdf",
                    // dirBase\BidderZipDir\a.pdf is copied to p2\P01a.pdf.
                    File.Copy(dirBase + Constant.SeparatorChar + fileKey.Key, p2 + Constant.SeparatorChar + projectCode + fileKey.Value, true);
                    // Zip folder keys carry the "BidderZipDir\" prefix, so only the seeded ebid
                    // entry, or a bidder file with the same name, takes this branch.
                    if (fileKey.Key.Equals(ParserFileHelper.EbidFileName))
                    {
                        string ss = (p2 + Constant.SeparatorChar + projectCode + fileKey.Value);
                        string newMd5 = FileEncryptTool.GetMD5(ss);
                        // The MD5 is taken from the copied file before it is parsed. A file that
                        // is not well-formed XML throws here, outside the try below.
                        var root = XElement.Load(ss);
                        genInfo = string.Format(
                            "投标人MD5:{0},载体名称:{1},载体编号:{2},硬盘编号:{3},加密锁名称:{4}",
                            newMd5,XmlHelper.GetXmlAttributeValue(root, "DocName"), XmlHelper.GetXmlAttributeValue(root, "DocCode"), XmlHelper.GetXmlAttributeValue(root, "HdCode"), XmlHelper.GetXmlAttributeValue(root, "SecName"));
                    }
                }
                var zipTempDir = dirBase + Constant.BidderZipTempDir;
                if (!Directory.Exists(zipTempDir))
                {
                    Directory.CreateDirectory(zipTempDir);
                }
                var pdfPath2 = currFileUpSavePath;
                // Only the save path's extension is reused. For "out\bid.tbf", the temp file is a
                // 16-digit timestamp followed by ".tbf".
                var logLastIndex = pdfPath2.LastIndexOf('.');
                zipTempDir = zipTempDir + Constant.SeparatorChar + DateTime.Now.ToString("yyyyMMddHHmmssff") +
                             pdfPath2.Substring(logLastIndex);
                try
                {
                    // Zips the whole p3 tree, so both the config folder and the attachment folder
                    // go into the package.
                    ZipHelper.ZipFiles(p3, zipTempDir, false, true);
                    //将投标文件复制到用户选择的文件夹下
                    File.Copy(zipTempDir, pdfPath2, true);
                    // Once the package is at the save path, the temp file, the working folder and
                    // the temp directory are all removed.
                    File.Delete(zipTempDir);
                    Directory.Delete(p3, true);
                    Directory.Delete(dirBase + Constant.BidderZipTempDir, true);
                }
                catch (Exception ex)
                {
                    if (isShowMsg)
                    {
                        bidderFileUploadViewModel.MessageBoxService.Error("生成客户端指定地址下的投标文件异常：" + ex.Message);
                    }
                }
                // This closing message appears even when the packing step above failed and showed
                // its own error.
                if (isShowMsg)
                {
                    bidderFileUploadViewModel.MessageBoxService.Info("投标文件生成结束!");
                }
            }
        }
    }
}
