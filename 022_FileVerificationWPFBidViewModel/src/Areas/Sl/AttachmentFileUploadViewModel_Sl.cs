/*
 * Manages the attachment rows of the current bid project: Init chooses which attachment types may
 * be picked, and the other methods add, replace, delete, preview or check rows in FileInfoList,
 * copying files into CurrentProjectInfo.AttachmentDir. Replacing or deleting a row removes the old
 * file on disk, updates the row's path, format and name, and redraws a table in the Word editor
 * view model. Bill files (工程量清单, .tbqd) take their own path: the import compares the file with the
 * tender bill data before copying it under a fixed name and pushing its data into the project and
 * the editor. Changes set CurrentProjectInfo.IsChangeed and turn off IsCanGenrateFile on the
 * generate view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.Business.Interface;
using FileVerification.Common;
using System.Windows;
using FileVerification.WPF.ViewModelBase;
using System.IO;
using FileVerification.Model;
using System.Xml.Linq;
using FileVerification.WPF.ViewModelBase.Common;
using Ciac.EbidFile;
using EnumClass = Ciac.EbidFile.EnumClass;
using FileVerification.WPF.Bid.ViewModel.Areas.Sl.VmBuss;
using FileVerification.WPF.ViewModelBase.Buss;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Sl
{
    /// <summary>
    /// Variant of the attachment upload view model whose overrides handle the 工程量清单 import, the
    /// 湖北省安全文明施工措施费用支付表（工程建设类） PDF type, and table refreshes through WordEditVmBuss_Sl.
    /// </summary>
    public class AttachmentFileUploadViewModel_Sl : AttachmentFileUploadViewModel
    {

        /// <summary>
        /// The template file name is read from the argument once, at construction, and every later
        /// bill import reuses it.
        /// </summary>
        public AttachmentFileUploadViewModel_Sl(Caliburn.Micro.IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            this.strFileName_NewTemplate = this.GetArgVal("ArgStrFileName_NewTemplate");
        }

        /// <summary>
        /// File name given to each imported .tbqd under AttachmentDir\工程量清单\, so every import
        /// targets the same path no matter what the chosen file was called.
        /// </summary>
        string strFileName_NewTemplate;

        /// <summary>
        /// Builds the type choices from the project's field values; the other methods here work on
        /// the FileInfoList assigned here.
        /// </summary>
        public void Init()
        {
            FileInfoList = this.CurrentProjectInfo.AttachmentFileInfoList;
            // The extra 湖北省 type is offered only when a row has WordFieldName
            // "PreferentialPolicy_Demonstration" with Value "是".
            if (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "PreferentialPolicy_Demonstration" && x.Value == "是"))
            {
                // Inside that case, a swcscLibraryId value of "-2" narrows the list to 其他附件 alone,
                // so not even 工程量清单 can be picked.
                if (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == CiacJWord.swcscLibraryId && x.Value == "-2"))
                {
                    FileTypeList = new List<string> { AttachmentType.其他附件.ToString() };
                }
                else
                {
                    FileTypeList = new List<string> { AttachmentType.其他附件.ToString(), AttachmentType.工程量清单.ToString(), "湖北省安全文明施工措施费用支付表（工程建设类）" };
                }
            }
            else
            {
                FileTypeList = new List<string> { AttachmentType.其他附件.ToString(), AttachmentType.工程量清单.ToString() };
            }
        }


        /// <summary>
        /// 打开文件选择对话框
        /// </summary>
        public override void ExecuteOpenFileDialog(string idx)
        {
            // Rows are matched by their Idx string; an unknown idx ends the call before any flag
            // changes.
            var currentAttachmentInfo = this.FileInfoList.FirstOrDefault(f => f.Idx == idx);
            if (currentAttachmentInfo == null)
            {
                return;
            }
            // This type is matched on FileTypeStr, not FileType, and only PDF files may be chosen
            // for it.
            if (currentAttachmentInfo.FileTypeStr == "湖北省安全文明施工措施费用支付表（工程建设类）")
            {
                string filePath = MessageBoxService.ShowOpenFileDialog(currentAttachmentInfo.FileTypeStr + "文件|*.pdf");
                if (!string.IsNullOrEmpty(filePath))
                {
                    string fi = CurrentProjectInfo.AttachmentDir;//目标文件路径(如果不存在，就新建一个)
                    fi = fi + @"\\";
                    if (!Directory.Exists(fi))
                    {
                        //如果目标文件部存在，就新建一个
                        Directory.CreateDirectory(fi);
                    }
                    // The check compares names without extension against every row, including the
                    // current one. For example, an existing row "report" from report.docx blocks
                    // report.pdf, and re-uploading the same name to the same row is rejected too.
                    if (this.FileInfoList.Any(f => f.FileName == Path.GetFileNameWithoutExtension(filePath)))
                    {
                        MessageBoxService.Warning("文件重名，请先将文件名改为别的名称后再上传.");
                        return;
                    }

                    FileInfo documentInfo = new FileInfo(filePath);
                    // An empty file is rejected before the old file is deleted, so the row keeps
                    // its previous file.
                    if (documentInfo.Length <= 0)
                    {
                        MessageBoxService.Warning("无效文件");
                        return;
                    }

                    //删除原来的文件，更新文件相关信息
                    if (!string.IsNullOrWhiteSpace(currentAttachmentInfo.FileName))
                    {
                        var originalFileFullPaths = CurrentProjectInfo.AttachmentDir + currentAttachmentInfo.RelativePath;
                        if (File.Exists(originalFileFullPaths))
                        {
                            FileHelper.DeleteFile(originalFileFullPaths);
                        }
                    }

                    // The copy keeps the chosen file's own name and extension inside the
                    // attachment folder.
                    FileHelper.FileCopy(filePath, fi + System.IO.Path.GetFileName(filePath));

                    currentAttachmentInfo.IsValueChange = true;
                    currentAttachmentInfo.FilePath = "附件\\";
                    // The format is the upper-cased extension without its dot; C:\a\fee.Pdf gives
                    // "PDF", which Preview tests for.
                    currentAttachmentInfo.FileFormat = Path.GetExtension(filePath).Trim(new char[] { '.' }).ToUpper();
                    currentAttachmentInfo.FileName = Path.GetFileNameWithoutExtension(filePath);
                    currentAttachmentInfo.CanChangeFileType = false;
                    currentAttachmentInfo.FileType = AttachmentType.标后物价补差协议表;
                }
            }
            else if (currentAttachmentInfo.FileType == AttachmentType.工程量清单)
            {
                // The current row itself counts as one, so any other row already typed 工程量清单 makes
                // the count 2 and stops the upload.
                if (FileInfoList.Count(f => f.FileType == AttachmentType.工程量清单) > 1)
                {
                    MessageBoxService.Warning("工程量清单附件允许有且只有一个");
                    return;
                }
                OpenTbqdFileDara(currentAttachmentInfo);
            }
            else
            {
                // Any type other than the two special ones accepts Word, PDF and archive files.
                string filePath = MessageBoxService.ShowOpenFileDialog(currentAttachmentInfo.FileType.ToString() + "文件|*.doc;*.docx;*.pdf;*.rar;*.zip");

                if (!string.IsNullOrEmpty(filePath))
                {
                    string fi = CurrentProjectInfo.AttachmentDir;//目标文件路径(如果不存在，就新建一个)
                    fi = fi + @"\\";
                    if (!Directory.Exists(fi))
                    {
                        //如果目标文件部存在，就新建一个
                        Directory.CreateDirectory(fi);
                    }
                    if (this.FileInfoList.Any(f => f.FileName == Path.GetFileNameWithoutExtension(filePath)))
                    {
                        MessageBoxService.Warning("文件重名，请先将文件名改为别的名称后再上传.");
                        return;
                    }

                    FileInfo documentInfo = new FileInfo(filePath);
                    if (documentInfo.Length <= 0)
                    {
                        MessageBoxService.Warning("无效文件");
                        return;
                    }

                    //判断是否含有非法字符，如果有，就提示失败
                    string extension = System.IO.Path.GetExtension(filePath).ToLower();
                    // Only files with a .pdf extension get the content check. The original file
                    // is deleted only after this point, so a file that fails keeps the row's file
                    // on disk.
                    if (extension == ".pdf" && !FileHelper.IsPdfFile(filePath))
                    {
                        MessageBoxService.Warning("该文件可能感染病毒或外部恶意侵入，建议用户删除，重新使用官方版Word生成文件！");
                        return;
                    }

                    //删除原来的文件，更新文件相关信息
                    if (!string.IsNullOrWhiteSpace(currentAttachmentInfo.FileName))
                    {
                        var originalFileFullPaths = CurrentProjectInfo.AttachmentDir + currentAttachmentInfo.RelativePath;
                        if (File.Exists(originalFileFullPaths))
                        {
                            FileHelper.DeleteFile(originalFileFullPaths);
                        }
                    }

                    FileHelper.FileCopy(filePath, fi + System.IO.Path.GetFileName(filePath));

                    currentAttachmentInfo.IsValueChange = true;
                    currentAttachmentInfo.FilePath = "附件\\";
                    currentAttachmentInfo.FileFormat = Path.GetExtension(filePath).Trim(new char[] { '.' }).ToUpper();
                    currentAttachmentInfo.FileName = Path.GetFileNameWithoutExtension(filePath);
                    currentAttachmentInfo.CanChangeFileType = false;
                    // After the copy, the attachment table in the Word editor is rebuilt from
                    // CurrentProjectInfo so that it shows the new file name.
                    var wordEditVm = GetVM<WordEditViewModel>(false);
                    var wordDataTableList = new List<WordDataTable>();
                    wordDataTableList.AddRange(WordEditVmBuss_Sl.GetAttachFileTable(CurrentProjectInfo, ""));
                    wordEditVm.WordEditView.UpdateTable(wordDataTableList);
                }
            }

            // Reached after every branch, including a dialog that returned no path and a finished
            // bill import, so each of these marks the project changed.
            CurrentProjectInfo.IsChangeed = true;
            //文件变更，不可再生成封装后文件
            this.GetVM<GenerateBidderFileViewModel>(false).IsCanGenrateFile = false;
        }

        /// <summary>
        /// 根据行索引删除附件
        /// </summary>
        /// <param name="id"></param>
        public override void OnDeleteRow(string id)
        {
            // Nothing is deleted unless the user confirms.
            if (!MessageBoxService.YesNo(MessageBoxInfoMsg.DeleteInfoHint))
            {
                return;
            }

            var fileInfo = this.FileInfoList.FirstOrDefault(x => x.Idx == id);
            if (fileInfo != null)
            {
                //删除文件
                string originalFileFullPaths = CurrentProjectInfo.AttachmentDir + fileInfo.RelativePath;
                if (File.Exists(originalFileFullPaths))
                {
                    FileHelper.DeleteFile(originalFileFullPaths);
                }
                this.FileInfoList.Remove(fileInfo);
                // Idx values are renumbered from 1 in list order; removing row "2" of four leaves
                // rows "1", "2", "3", which keeps AddRow's Count + 1 numbering free of duplicates.
                int i = 1;
                foreach (AttachmentFileInfo file in FileInfoList)
                {
                    file.Idx = i.ToString();
                    i++;
                }

                // Removing the bill passes an empty BillFileTbqdDetailInfo to UpdateDataFromTbqd
                // in place of imported data, then redraws the bid price table; other types only
                // redraw the attachment table.
                if (fileInfo.FileType == AttachmentType.工程量清单)
                {
                    ShowSubBaseForm(() =>
                    {
                        BillFileOperator_Sl.UpdateDataFromTbqd(CurrentProjectInfo, new BillFileTbqdDetailInfo());
                        var wordEditVm = GetVM<WordEditViewModel>(false);
                        var wordDataTableList = new List<WordDataTable>();
                        wordDataTableList.Add(WordEditVmBuss_Sl.GetBidPriceTable(CurrentProjectInfo));
                        wordEditVm.WordEditView.UpdateTable(wordDataTableList);
                    }, "更新工程量清单数据");
                }
                else
                {
                    var wordEditVm = GetVM<WordEditViewModel>(false);
                    var wordDataTableList = new List<WordDataTable>();
                    wordDataTableList.AddRange(WordEditVmBuss_Sl.GetAttachFileTable(CurrentProjectInfo, ""));
                    wordEditVm.WordEditView.UpdateTable(wordDataTableList);

                }
                CurrentProjectInfo.IsChangeed = true;
                //文件变更，不可再生成封装后文件
                this.GetVM<GenerateBidderFileViewModel>(false).IsCanGenrateFile = false;
            }
        }

        /// <summary>
        /// 预览文件
        /// </summary>
        /// <param name="file"></param>
        public override void Preview(AttachmentFileInfo file)
        {
            // The path is built only for a non-null row, and the same null test guards the
            // condition below.
            string fileFullPath = file == null ? null : CurrentProjectInfo.AttachmentDir + file.RelativePath;
            if (file != null && file.FileName != null && File.Exists(fileFullPath))
            {
                // The PDF test comes first, so a PDF row of any type opens in the PDF viewer.
                if (file.FileFormat.ToUpper() == "PDF")
                {
                    PDFPreviewViewModel pdfPreviewVm = GetNewVM<PDFPreviewViewModel>(false);
                    pdfPreviewVm.SetPdfPath("文件预览", fileFullPath, isShowButton: true);
                    base.WindowManager.ShowDialog(pdfPreviewVm);
                }
                else if (file.FileType == AttachmentType.工程量清单)
                {
                    // Bill preview is allowed only when the main view model's permission check
                    // passes.
                    if (!GetVM<MainViewModel>(false).CheckPermission())
                    {
                        return;
                    }
                    var previewVM = GetVM<BillDataFilePreviewViewModel>(false);
                    previewVM.Init(fileFullPath);
                    base.WindowManager.ShowDialog(previewVM, settings: new Dictionary<string, object>() { { "MinWidth", 700 }, { "Width", 1200 } });
                }
            }
            else
            {
                MessageBoxService.Warning("请先上传文件");
            }
        }

        /// <summary>
        /// 添加附件文件
        /// </summary>
        public override void AddRow()
        {
            var item = new AttachmentFileInfo();
            // The new Idx is one past the current count; with three rows it is "4".
            item.Idx = (this.FileInfoList.Count() + 1).ToString();
            // New rows start as 其他附件 with a changeable type; uploads later set CanChangeFileType
            // to false.
            item.CanChangeFileType = true;
            item.IsValueChange = true;
            item.Operate = "删除";
            item.FileType = AttachmentType.其他附件;
            this.FileInfoList.Add(item);
            CurrentProjectInfo.IsChangeed = true;
            //文件变更，不可再生成封装后文件
            this.GetVM<GenerateBidderFileViewModel>(false).IsCanGenrateFile = false;
        }

        /// <summary>
        /// 导入工程量清单文件
        /// </summary>
        /// <param name="fileInfo"></param>
        private void OpenTbqdFileDara(AttachmentFileInfo fileInfo)
        {
            var wordEditVm = GetVM<WordEditViewModel>(false);
            // The bidder name comes from the shared field text cache, which PrepareWordFieldText
            // fills when the key is absent.
            if (!StaticObj.WordTextFieldValueCache.ContainsKey("投标人名称"))
            {
                wordEditVm.WordEditBuss.PrepareWordFieldText(CurrentProjectInfo, null);
            }
            string bidCompanyName = StaticObj.WordTextFieldValueCache.ContainsKey("投标人名称") ? StaticObj.WordTextFieldValueCache["投标人名称"].ToString() : string.Empty;
            // Import is refused while the bidder name is empty, since the check list below is
            // prepared with it.
            if (string.IsNullOrEmpty(bidCompanyName))
            {
                MessageBoxService.Warning("请先填写投标人名称后再上传工程量清单");
                return;
            }
            string filter = "工程量清单文件|*.tbqd";
            string fileName = MessageBoxService.ShowOpenFileDialog(filter);
            if (!string.IsNullOrEmpty(fileName))
            {
                FileInfo documentInfo = new FileInfo(fileName);
                // Zero-length files are refused before any checking or copying.
                if (documentInfo.Length <= 0)
                {
                    MessageBoxService.Warning("无效文件");
                    return;
                }
                ShowSubBaseForm(() =>
                {
                    bool? result = false;
                    BillFileTbqdDetailInfo detailInfo;
                    // The check list is built from the project and bidder name, then updated by
                    // ref while the .tbqd is read; a failed read shows an error and imports
                    // nothing.
                    var checkBillFileDataList = BillFileOperator_Sl.PrepareCheckBillFileDataList(CurrentProjectInfo, bidCompanyName);
                    if (!BillFileOperator_Sl.GetBidderBillDataFromBillTbqd(fileName, ref checkBillFileDataList, out detailInfo))
                    {
                        MessageBoxService.Error("工程量清单文件读取失败");
                        return;
                    }
                    if (checkBillFileDataList != null && checkBillFileDataList.Count > 0)
                    {
                        // Items flagged IsCheckBillOfBeforeImporting are hard rules: any such item
                        // with IsMatch "否" blocks the import by name.
                        var notMatchItem = checkBillFileDataList.Where(t => t.IsCheckBillOfBeforeImporting && t.IsMatch == "否").FirstOrDefault();
                        if (notMatchItem != null)
                        {
                            MessageBoxService.Error(notMatchItem.Name + "与招标工程量清单不一致，不允许导入");
                            return;
                        }
                        // With no mismatches at all the import goes ahead without asking;
                        // otherwise the user sees the remaining, non-blocking mismatches and
                        // decides.
                        if (!checkBillFileDataList.Any(t => t.IsMatch == "否"))
                        {
                            result = true;
                        }
                        else
                        {
                            var checkInfoVm = GetVM<BillFileCheckInfoViewModel>(false);
                            // Only items without IsCheckBillOfBeforeImporting are listed, because
                            // blocking ones never reach this point.
                            checkInfoVm.BillFileCheckinfoList.ResetList(checkBillFileDataList.Where(t => !t.IsCheckBillOfBeforeImporting));
                            result = ShowDialog(checkInfoVm, null, null);
                        }
                    }
                    else
                    {
                        // A null or empty check list counts as a pass.
                        result = true;
                    }

                    // The result is nullable, so a dialog returning false or null both cancel the
                    // copy.
                    if (result == true)
                    {
                        // The bill is stored in its own subfolder under the fixed name, and the
                        // row's FilePath, format and name are set to match that target, not the
                        // source file.
                        string targetDir = CurrentProjectInfo.AttachmentDir + "\\工程量清单\\";
                        string targetFile = targetDir + strFileName_NewTemplate;
                        if (!Directory.Exists(targetDir))
                        {
                            Directory.CreateDirectory(targetDir);
                        }
                        FileHelper.FileCopy(fileName, targetFile);

                        fileInfo.IsValueChange = true;
                        fileInfo.FilePath = "附件\\工程量清单\\";
                        fileInfo.FileFormat = Path.GetExtension(targetFile).Trim(new char[] { '.' }).ToUpper();
                        fileInfo.FileName = Path.GetFileNameWithoutExtension(targetFile);
                        fileInfo.CanChangeFileType = false;

                        // Despite its name, matchList holds the mismatched items ("否"), which are
                        // passed on to UpdateDataFromTbqd.
                        var matchList = checkBillFileDataList.Where(t => t.IsMatch == "否").ToList();
                        BillFileOperator_Sl.UpdateDataFromTbqd(CurrentProjectInfo, detailInfo, matchList);
                        var wordDataTableList = new List<WordDataTable>();
                        wordDataTableList.Add(WordEditVmBuss_Sl.GetBidPriceTable(CurrentProjectInfo));
                        // When mismatches were accepted, table ybbutable23 is redrawn as well and
                        // the field text cache is rebuilt before the view reloads.
                        if (matchList.Count > 0)
                        {
                            wordDataTableList.Add(WordeEditVmBussBase.GetNormalTable(CurrentProjectInfo.ProjectTableList.FirstOrDefault(x => x.Code == "ybbutable23"), CurrentProjectInfo));
                            wordEditVm.WordEditBuss.PrepareWordFieldText(CurrentProjectInfo, null);
                        }
                        wordEditVm.WordEditView.UpdateTable(wordDataTableList);
                        wordEditVm.WordEditView.ReloadEditInfo(false);
                        // The view reloads its edit info and then takes field text from the cache,
                        // so cached values appear in the editor.
                        wordEditVm.WordEditView.UpdateWordFieldText(CurrentProjectInfo, StaticObj.WordTextFieldValueCache);
                    }
                }, "导入工程量清单");
            }
        }

        #region 试算清单功能
        /// <summary>
        /// 校验工程量清单数据
        /// </summary>
        /// <param name="item"></param>
        public void CheckGclqd(AttachmentFileInfo item)
        {
            // Checking needs the same permission as bill preview.
            if (!GetVM<MainViewModel>(false).CheckPermission())
            {
                return;
            }
            // Only a row typed 工程量清单 can be checked, and its file must exist under AttachmentDir.
            if (item == null || item.FileType != AttachmentType.工程量清单)
            {
                MessageBoxService.Warning("请先上传工程量清单文件");
                return;
            }
            string tbGclqdFile = CurrentProjectInfo.AttachmentDir + item.RelativePath;
            if (!File.Exists(tbGclqdFile))
            {
                MessageBoxService.Warning("工程量清单文件不存在");
                return;
            }
            ShowSubBaseForm(() =>
            {

                FileInfo objFile = new FileInfo(tbGclqdFile);

                // Version values for the package come from attributes of 基本信息.xml in the project's
                // BaseDir.
                var bdfFile = XElement.Load(Path.Combine(CurrentProjectInfo.BaseDir, "基本信息.xml"));

                PackageInfo package = new PackageInfo();

                package.PackageType = WjType.提交项目管理机构;

                package.zyType = EnumClass.ZyType.JSHT;
                package.Xmlb = EnumClass.XmType.Bid;

                package.verInfo = new Ciac.EbidFile.Config.VerInfo();
                package.verInfo.xsdVersion = XmlHelper.GetXmlAttributeValue(bdfFile, "xmlns");
                package.verInfo.qdVersion = XmlHelper.GetXmlAttributeValue(bdfFile, "qdVersion");
                package.verInfo.fileVersion = XmlHelper.GetXmlAttributeValue(bdfFile, "version");
                package.verInfo.dataVersion = XmlHelper.GetXmlAttributeValue(bdfFile, "xmlns").Replace("FileStruct_", "").Replace(".xsd", "");
                package.verInfo.qdVersion = new Ciac.EbidFile.Config.VerConfigSg().GetAllQdXSDVersion()[package.verInfo.qdVersion];

                // The using block closes the stream on the early returns after a failed check too.
                using (var stream1 = objFile.Open(FileMode.Open))
                {
                    //校验
                    var qdCheck = new Ciac.EbidFile.QdCheck.QDCheckForSL();
                    // The stream is rewound before the structural check, and the same stream is
                    // then passed to the business check.
                    stream1.Seek(0, SeekOrigin.Begin);
                    stream1.Position = 0;
                    var errMsg = "";
                    //校验工程量清单
                    if (!qdCheck.ECSValueValidation(stream1, package, true, ref errMsg))
                    {
                        MessageBoxService.Error("无效文件!" + Environment.NewLine + "错误原因：" + errMsg + "文件校验未通过，请检查文件是否正确");
                        return;
                    }
                    //业务校验
                    var settingPath = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory + @"config", "*.xml").FirstOrDefault();
                    var logPath = Path.GetTempPath();
                    var isValid = false;
                    XmlValidtion.BussinessValidationForGclqd(stream1, package, settingPath, logPath, ref isValid, ref errMsg);
                    if (!isValid)
                    {
                        MessageBoxService.Error("无效文件!" + Environment.NewLine + "错误原因：" + errMsg + "文件校验未通过，请检查文件是否正确");
                        return;
                    }
                    stream1.Close();
                }
                // A return inside the lambda ends it early, so success is shown only when both
                // checks pass.
                MessageBoxService.Info("文件校验成功");
            }, "试算清单");
        }
        #endregion
    }
}
