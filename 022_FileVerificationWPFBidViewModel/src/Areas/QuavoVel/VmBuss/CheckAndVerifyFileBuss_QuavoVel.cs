using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Caliburn.Micro;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Enums;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.QuavoVel;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;

namespace FileVerification.WPF.Bid.ViewModel.Areas.QuavoVel.VmBuss
{
    /// <summary>
    /// Bid-file check and package builder of the QuavoVel region, which VmBussFactory names and
    /// no file held. It follows the neighbouring TalnoVia region (the same template family):
    /// the bid data is generated from the unpacked template into Bid.xml in the bid folder (the
    /// config, IList.xml, is left alone) and checked, required imports are checked, and the
    /// package holds the formal Bid.ebid and the attachments with the SHA1 and machine record.
    /// </summary>
    public class CheckAndVerifyFileBuss_QuavoVel : CheckVmBussBase
    {
        public CheckAndVerifyFileBuss_QuavoVel(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }

        public override ThreadSafeObservableCollection<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoInfoList(BidderFileInfo CurrentProjectInfo, out bool isPass, bool isCheckBuildFile = true)
        {
            try
            {
                // An already unpacked folder under Temp is reused as is. Only a missing folder
                // triggers unpacking.
                var extractPath = CurrentProjectInfo.XElementConfig.GetXmlAttributeValue("ExtractPath");
                string unZipFileDir = AppDomain.CurrentDomain.BaseDirectory + @"Temp\" + CurrentProjectInfo.TemplateFileName + extractPath + @"\";
                if (!Directory.Exists(unZipFileDir))
                    unZipFileDir = StaticObj.MainBuss.UnZipBidTemplateFile(CurrentProjectInfo, extractPath);

                // Overwrites Bid.xml in the bid folder with the template's copy, so each check
                // generates from the template.
                File.Copy(unZipFileDir + ProjectInfoConstants.Bid + ".xml", CurrentProjectInfo.BaseDir + ProjectInfoConstants.Bid + ".xml", true);
                // Saved here and put back after the import checks. On generation failure or an
                // exception it is not restored.
                bool isNeedUpdateWord = CurrentProjectInfo.IsNeedUpdateWord;
                var ErrorInfo = string.Empty;
                // On failure the caller gets null, not an empty list, with isPass false.
                if (!CheckAndVerifyFileManager.GetGenerateFile(ref ErrorInfo, CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, CurrentProjectInfo.BaseDir + ProjectInfoConstants.Bid + ".xml", CurrentProjectInfo.XElementConfig, CurrentProjectInfo.ValidateList, CurrentProjectInfo.TableValidateList, null, null, unZipFileDir))
                {
                    MessageBoxService.Warning($"报错提示：{ErrorInfo}");
                    isPass = false;
                    return null;
                }

                CurrentProjectInfo.GetHideOrDiabledTableIds();
                var result = CheckAndVerifyFileManager.GetCheckAndVerifyFileInfo(CurrentProjectInfo.TemplateFileType, CurrentProjectInfo, CurrentProjectInfo.ValidateList);
                ThreadSafeObservableCollection<CheckAndVerifyFileInfo> ServerInfoList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                // Any Fail row makes the whole check fail.
                isPass = result.All(x => x.CheckResult != ProjectInfoConstants.Fail);
                ServerInfoList.AddRange(result);

                // Entries that must be imported and are not, or bill imports still pending, fail.
                foreach (var item in CurrentProjectInfo.WordTemplateConfigList.Where(x => (x.IsMustImport == true && x.IsImported != true) || (x.IsImportBillFxzb == true && x.IsImportBillFxzbed != true)).ToList())
                {
                    isPass = false;
                    // A pending bill import fails the check but adds a row only when the entry is
                    // also not imported.
                    if (item.IsImported != true)
                    {
                        // Idx continues the running numbering after the existing rows. The field
                        // name is Idx, then 替换域, then ParentIdx, e.g. Idx 3 and ParentIdx 1 give
                        // 3替换域1.
                        ServerInfoList.Add(new CheckAndVerifyFileInfo()
                        {
                            CheckContent = item.Name,
                            CheckResult = ProjectInfoConstants.Fail,
                            ErrorInfo = "缺少&nbsp;&nbsp;&nbsp;&nbsp;",
                            Idx = (ServerInfoList.Count + 1).ToString(),
                            IsVisibilityLocation = Visibility.Visible,
                            WordFieldName = $"{item.Idx}替换域" + item.ParentIdx
                        });
                    }
                }

                CurrentProjectInfo.IsNeedUpdateWord = isNeedUpdateWord;
                // Location targets are the comma-split field names plus every bookmark. A null
                // bookmark may be listed, but an empty WordFieldName never matches.
                var locationFiledCodeList = CurrentProjectInfo.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.ContainwordFieldName)).SelectMany(x => x.ContainwordFieldName.Split(',')).Distinct().ToList();
                locationFiledCodeList.AddRange(CurrentProjectInfo.WordTemplateConfigList.Select(x => x.BookMark).Distinct());
                foreach (var doc in ServerInfoList)
                {
                    // Unknown names are mapped once through GetLocationFieldCode. The row shows a
                    // location only if the mapped name is a target.
                    if (!string.IsNullOrEmpty(doc.WordFieldName) && !locationFiledCodeList.Contains(doc.WordFieldName))
                        doc.WordFieldName = Env_QuavoVel.GetLocationFieldCode(doc.WordFieldName);
                    doc.IsVisibilityLocation = !string.IsNullOrEmpty(doc.WordFieldName) && locationFiledCodeList.Contains(doc.WordFieldName) ? Visibility.Visible : Visibility.Hidden;
                }
                return ServerInfoList;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("审核投标文件模板出错!\r\n" + ex);
                isPass = false;
                // Unlike a generation failure, an exception yields a one-row list rather than
                // null.
                ThreadSafeObservableCollection<CheckAndVerifyFileInfo> ServerInfoList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
                ServerInfoList.Add(new CheckAndVerifyFileInfo()
                {
                    Idx = "1",
                    CheckContent = ProjectInfoConstants.Exception,
                    CheckResult = ProjectInfoConstants.Fail,
                    ErrorInfo = ex.InnerException != null ? ex.InnerException.Message : ex.Message,
                    IsVisibilityLocation = Visibility.Hidden
                });
                return ServerInfoList;
            }
        }

        /// <summary>
        /// Zips the formal Bid.ebid and the attachments into vm.SavePath; genInfo gets the
        /// package SHA1 and the machine record.
        /// </summary>
        public override void GenerateFileBegin(bool isShowMsg, ref string genInfo)
        {
            // Without the view model this returns silently, even when isShowMsg is set.
            var vm = ViewModelExtensions.GetVM<GenerateViewModel>(false);
            if (vm == null)
                return;
            var projectDir = AppDomain.CurrentDomain.BaseDirectory + @"Content\" + vm.CurrentProjectInfo.ProjectID;
            if (!File.Exists(vm.CurrentProjectInfo.BaseDir + ProjectInfoConstants.Bid + ".xml"))
            {
                if (isShowMsg)
                    vm.MessageBoxService.Error("未找到正式文件，请先生成正式文件再进行生成递交件");
                return;
            }
            // The stage folder is wiped first so files from an earlier run never enter the
            // package.
            string stageDir = projectDir + @"\temp";
            if (Directory.Exists(stageDir))
                Directory.Delete(stageDir, true);
            // Attachments are flattened into Standard as FileName.FileFormat. RelativePath only
            // locates the source.
            Directory.CreateDirectory(stageDir + @"\Standard");
            File.Copy(vm.CurrentProjectInfo.BaseDir + ProjectInfoConstants.Bid + ".xml", stageDir + @"\" + ProjectInfoConstants.Bid + ".xml", true);
            foreach (var attachmentFile in vm.CurrentProjectInfo.AttachmentFileInfoList.ToList())
            {
                var path = vm.CurrentProjectInfo.AttachmentDir + attachmentFile.RelativePath;
                // A missing attachment stops before zipping. vm.SavePath and genInfo stay
                // untouched, and the stage folder stays until the next run deletes it.
                if (!File.Exists(path))
                {
                    if (isShowMsg)
                        vm.MessageBoxService.Warning("标书压缩失败，附件：[" + attachmentFile.FileName + "]不存在");
                    return;
                }
                File.Copy(path, stageDir + @"\Standard\" + attachmentFile.FileName + "." + attachmentFile.FileFormat, true);
            }
            // The 17-digit millisecond stamp keeps the temporary zip apart from earlier ones. The
            // extension is taken from SavePath.
            var zipName = projectDir + @"\" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + Path.GetExtension(vm.SavePath);
            try
            {
                ZipHelper.ZipFiles(stageDir, zipName, false, true);
                // Overwrites any existing file at SavePath.
                File.Copy(zipName, vm.SavePath, true);
                File.Delete(zipName);
                Directory.Delete(stageDir, true);
                // The hash is taken of the copy at SavePath, the file that is handed in.
                string code = Ciac.EbidFile.Helper.FileHelper.SHA1File(vm.SavePath);
                // Appended, not replaced. Every MAC and disk entry is joined with commas. Any
                // exception above leaves genInfo unchanged.
                genInfo = genInfo + $@"<Generate sha1Name='{code}' macAddr='{string.Join(",", HardwareHelper.GetAllMacInfo())}' phyAddr='{string.Join(",", HardwareHelper.GetAllDiskDriveInfo())}' />";
            }
            catch (Exception ex)
            {
                if (isShowMsg)
                    vm.MessageBoxService.Error("压缩失败，原因是：" + ex.Message);
                return;
            }
            if (isShowMsg)
                vm.MessageBoxService.Info("生成成功");
        }
    }
}
